namespace LorveRia.CommonResources {
    using System;

    internal partial class ResourceHoroscope {

        internal static String Horoscope4727 {
            get {
                return ResourceManager.GetString("Horoscope4727", resourceCulture);
            }
        }

        internal static String Horoscope4728 {
            get {
                return ResourceManager.GetString("Horoscope4728", resourceCulture);
            }
        }

        internal static String Horoscope4729 {
            get {
                return ResourceManager.GetString("Horoscope4729", resourceCulture);
            }
        }

        internal static String Horoscope473 {
            get {
                return ResourceManager.GetString("Horoscope473", resourceCulture);
            }
        }

        internal static String Horoscope4730 {
            get {
                return ResourceManager.GetString("Horoscope4730", resourceCulture);
            }
        }

        internal static String Horoscope4731 {
            get {
                return ResourceManager.GetString("Horoscope4731", resourceCulture);
            }
        }

        internal static String Horoscope4732 {
            get {
                return ResourceManager.GetString("Horoscope4732", resourceCulture);
            }
        }

        internal static String Horoscope4733 {
            get {
                return ResourceManager.GetString("Horoscope4733", resourceCulture);
            }
        }

        internal static String Horoscope4734 {
            get {
                return ResourceManager.GetString("Horoscope4734", resourceCulture);
            }
        }

        internal static String Horoscope4735 {
            get {
                return ResourceManager.GetString("Horoscope4735", resourceCulture);
            }
        }

        internal static String Horoscope4736 {
            get {
                return ResourceManager.GetString("Horoscope4736", resourceCulture);
            }
        }

        internal static String Horoscope4737 {
            get {
                return ResourceManager.GetString("Horoscope4737", resourceCulture);
            }
        }

        internal static String Horoscope4738 {
            get {
                return ResourceManager.GetString("Horoscope4738", resourceCulture);
            }
        }

        internal static String Horoscope4739 {
            get {
                return ResourceManager.GetString("Horoscope4739", resourceCulture);
            }
        }

        internal static String Horoscope474 {
            get {
                return ResourceManager.GetString("Horoscope474", resourceCulture);
            }
        }

        internal static String Horoscope4740 {
            get {
                return ResourceManager.GetString("Horoscope4740", resourceCulture);
            }
        }

        internal static String Horoscope4741 {
            get {
                return ResourceManager.GetString("Horoscope4741", resourceCulture);
            }
        }

        internal static String Horoscope4742 {
            get {
                return ResourceManager.GetString("Horoscope4742", resourceCulture);
            }
        }

        internal static String Horoscope4743 {
            get {
                return ResourceManager.GetString("Horoscope4743", resourceCulture);
            }
        }

        internal static String Horoscope4744 {
            get {
                return ResourceManager.GetString("Horoscope4744", resourceCulture);
            }
        }

        internal static String Horoscope4745 {
            get {
                return ResourceManager.GetString("Horoscope4745", resourceCulture);
            }
        }

        internal static String Horoscope4746 {
            get {
                return ResourceManager.GetString("Horoscope4746", resourceCulture);
            }
        }

        internal static String Horoscope4747 {
            get {
                return ResourceManager.GetString("Horoscope4747", resourceCulture);
            }
        }

        internal static String Horoscope4748 {
            get {
                return ResourceManager.GetString("Horoscope4748", resourceCulture);
            }
        }

        internal static String Horoscope4749 {
            get {
                return ResourceManager.GetString("Horoscope4749", resourceCulture);
            }
        }

        internal static String Horoscope475 {
            get {
                return ResourceManager.GetString("Horoscope475", resourceCulture);
            }
        }

        internal static String Horoscope4750 {
            get {
                return ResourceManager.GetString("Horoscope4750", resourceCulture);
            }
        }

        internal static String Horoscope4751 {
            get {
                return ResourceManager.GetString("Horoscope4751", resourceCulture);
            }
        }

        internal static String Horoscope4752 {
            get {
                return ResourceManager.GetString("Horoscope4752", resourceCulture);
            }
        }

        internal static String Horoscope4753 {
            get {
                return ResourceManager.GetString("Horoscope4753", resourceCulture);
            }
        }

        internal static String Horoscope4754 {
            get {
                return ResourceManager.GetString("Horoscope4754", resourceCulture);
            }
        }

        internal static String Horoscope4755 {
            get {
                return ResourceManager.GetString("Horoscope4755", resourceCulture);
            }
        }

        internal static String Horoscope4756 {
            get {
                return ResourceManager.GetString("Horoscope4756", resourceCulture);
            }
        }

        internal static String Horoscope4757 {
            get {
                return ResourceManager.GetString("Horoscope4757", resourceCulture);
            }
        }

        internal static String Horoscope4758 {
            get {
                return ResourceManager.GetString("Horoscope4758", resourceCulture);
            }
        }

        internal static String Horoscope4759 {
            get {
                return ResourceManager.GetString("Horoscope4759", resourceCulture);
            }
        }

        internal static String Horoscope476 {
            get {
                return ResourceManager.GetString("Horoscope476", resourceCulture);
            }
        }

        internal static String Horoscope4760 {
            get {
                return ResourceManager.GetString("Horoscope4760", resourceCulture);
            }
        }

        internal static String Horoscope4761 {
            get {
                return ResourceManager.GetString("Horoscope4761", resourceCulture);
            }
        }

        internal static String Horoscope4762 {
            get {
                return ResourceManager.GetString("Horoscope4762", resourceCulture);
            }
        }

        internal static String Horoscope4763 {
            get {
                return ResourceManager.GetString("Horoscope4763", resourceCulture);
            }
        }

        internal static String Horoscope4764 {
            get {
                return ResourceManager.GetString("Horoscope4764", resourceCulture);
            }
        }

        internal static String Horoscope4765 {
            get {
                return ResourceManager.GetString("Horoscope4765", resourceCulture);
            }
        }

        internal static String Horoscope4766 {
            get {
                return ResourceManager.GetString("Horoscope4766", resourceCulture);
            }
        }

        internal static String Horoscope4767 {
            get {
                return ResourceManager.GetString("Horoscope4767", resourceCulture);
            }
        }

        internal static String Horoscope4768 {
            get {
                return ResourceManager.GetString("Horoscope4768", resourceCulture);
            }
        }

        internal static String Horoscope4769 {
            get {
                return ResourceManager.GetString("Horoscope4769", resourceCulture);
            }
        }

        internal static String Horoscope477 {
            get {
                return ResourceManager.GetString("Horoscope477", resourceCulture);
            }
        }

        internal static String Horoscope4770 {
            get {
                return ResourceManager.GetString("Horoscope4770", resourceCulture);
            }
        }

        internal static String Horoscope4771 {
            get {
                return ResourceManager.GetString("Horoscope4771", resourceCulture);
            }
        }

        internal static String Horoscope4772 {
            get {
                return ResourceManager.GetString("Horoscope4772", resourceCulture);
            }
        }

        internal static String Horoscope4773 {
            get {
                return ResourceManager.GetString("Horoscope4773", resourceCulture);
            }
        }

        internal static String Horoscope4774 {
            get {
                return ResourceManager.GetString("Horoscope4774", resourceCulture);
            }
        }

        internal static String Horoscope4775 {
            get {
                return ResourceManager.GetString("Horoscope4775", resourceCulture);
            }
        }

        internal static String Horoscope4776 {
            get {
                return ResourceManager.GetString("Horoscope4776", resourceCulture);
            }
        }

        internal static String Horoscope4777 {
            get {
                return ResourceManager.GetString("Horoscope4777", resourceCulture);
            }
        }

        internal static String Horoscope4778 {
            get {
                return ResourceManager.GetString("Horoscope4778", resourceCulture);
            }
        }

        internal static String Horoscope4779 {
            get {
                return ResourceManager.GetString("Horoscope4779", resourceCulture);
            }
        }

        internal static String Horoscope478 {
            get {
                return ResourceManager.GetString("Horoscope478", resourceCulture);
            }
        }

        internal static String Horoscope4780 {
            get {
                return ResourceManager.GetString("Horoscope4780", resourceCulture);
            }
        }

        internal static String Horoscope4781 {
            get {
                return ResourceManager.GetString("Horoscope4781", resourceCulture);
            }
        }

        internal static String Horoscope4782 {
            get {
                return ResourceManager.GetString("Horoscope4782", resourceCulture);
            }
        }

        internal static String Horoscope4783 {
            get {
                return ResourceManager.GetString("Horoscope4783", resourceCulture);
            }
        }

        internal static String Horoscope4784 {
            get {
                return ResourceManager.GetString("Horoscope4784", resourceCulture);
            }
        }

        internal static String Horoscope4785 {
            get {
                return ResourceManager.GetString("Horoscope4785", resourceCulture);
            }
        }

        internal static String Horoscope4786 {
            get {
                return ResourceManager.GetString("Horoscope4786", resourceCulture);
            }
        }

        internal static String Horoscope4787 {
            get {
                return ResourceManager.GetString("Horoscope4787", resourceCulture);
            }
        }

        internal static String Horoscope4788 {
            get {
                return ResourceManager.GetString("Horoscope4788", resourceCulture);
            }
        }

        internal static String Horoscope4789 {
            get {
                return ResourceManager.GetString("Horoscope4789", resourceCulture);
            }
        }

        internal static String Horoscope479 {
            get {
                return ResourceManager.GetString("Horoscope479", resourceCulture);
            }
        }

        internal static String Horoscope4790 {
            get {
                return ResourceManager.GetString("Horoscope4790", resourceCulture);
            }
        }

        internal static String Horoscope4791 {
            get {
                return ResourceManager.GetString("Horoscope4791", resourceCulture);
            }
        }

        internal static String Horoscope4792 {
            get {
                return ResourceManager.GetString("Horoscope4792", resourceCulture);
            }
        }

        internal static String Horoscope4793 {
            get {
                return ResourceManager.GetString("Horoscope4793", resourceCulture);
            }
        }

        internal static String Horoscope4794 {
            get {
                return ResourceManager.GetString("Horoscope4794", resourceCulture);
            }
        }

        internal static String Horoscope4795 {
            get {
                return ResourceManager.GetString("Horoscope4795", resourceCulture);
            }
        }

        internal static String Horoscope4796 {
            get {
                return ResourceManager.GetString("Horoscope4796", resourceCulture);
            }
        }

        internal static String Horoscope4797 {
            get {
                return ResourceManager.GetString("Horoscope4797", resourceCulture);
            }
        }

        internal static String Horoscope4798 {
            get {
                return ResourceManager.GetString("Horoscope4798", resourceCulture);
            }
        }

        internal static String Horoscope4799 {
            get {
                return ResourceManager.GetString("Horoscope4799", resourceCulture);
            }
        }

        internal static String Horoscope48 {
            get {
                return ResourceManager.GetString("Horoscope48", resourceCulture);
            }
        }

        internal static String Horoscope480 {
            get {
                return ResourceManager.GetString("Horoscope480", resourceCulture);
            }
        }

        internal static String Horoscope4800 {
            get {
                return ResourceManager.GetString("Horoscope4800", resourceCulture);
            }
        }

        internal static String Horoscope4801 {
            get {
                return ResourceManager.GetString("Horoscope4801", resourceCulture);
            }
        }

        internal static String Horoscope4802 {
            get {
                return ResourceManager.GetString("Horoscope4802", resourceCulture);
            }
        }

        internal static String Horoscope4803 {
            get {
                return ResourceManager.GetString("Horoscope4803", resourceCulture);
            }
        }

        internal static String Horoscope4804 {
            get {
                return ResourceManager.GetString("Horoscope4804", resourceCulture);
            }
        }

        internal static String Horoscope4805 {
            get {
                return ResourceManager.GetString("Horoscope4805", resourceCulture);
            }
        }

        internal static String Horoscope4806 {
            get {
                return ResourceManager.GetString("Horoscope4806", resourceCulture);
            }
        }

        internal static String Horoscope4807 {
            get {
                return ResourceManager.GetString("Horoscope4807", resourceCulture);
            }
        }

        internal static String Horoscope4808 {
            get {
                return ResourceManager.GetString("Horoscope4808", resourceCulture);
            }
        }

        internal static String Horoscope4809 {
            get {
                return ResourceManager.GetString("Horoscope4809", resourceCulture);
            }
        }

        internal static String Horoscope481 {
            get {
                return ResourceManager.GetString("Horoscope481", resourceCulture);
            }
        }

        internal static String Horoscope4810 {
            get {
                return ResourceManager.GetString("Horoscope4810", resourceCulture);
            }
        }

        internal static String Horoscope4811 {
            get {
                return ResourceManager.GetString("Horoscope4811", resourceCulture);
            }
        }

        internal static String Horoscope4812 {
            get {
                return ResourceManager.GetString("Horoscope4812", resourceCulture);
            }
        }

        internal static String Horoscope4813 {
            get {
                return ResourceManager.GetString("Horoscope4813", resourceCulture);
            }
        }

        internal static String Horoscope4814 {
            get {
                return ResourceManager.GetString("Horoscope4814", resourceCulture);
            }
        }

        internal static String Horoscope4815 {
            get {
                return ResourceManager.GetString("Horoscope4815", resourceCulture);
            }
        }

        internal static String Horoscope4816 {
            get {
                return ResourceManager.GetString("Horoscope4816", resourceCulture);
            }
        }

        internal static String Horoscope4817 {
            get {
                return ResourceManager.GetString("Horoscope4817", resourceCulture);
            }
        }

        internal static String Horoscope4818 {
            get {
                return ResourceManager.GetString("Horoscope4818", resourceCulture);
            }
        }

        internal static String Horoscope4819 {
            get {
                return ResourceManager.GetString("Horoscope4819", resourceCulture);
            }
        }

        internal static String Horoscope482 {
            get {
                return ResourceManager.GetString("Horoscope482", resourceCulture);
            }
        }

        internal static String Horoscope4820 {
            get {
                return ResourceManager.GetString("Horoscope4820", resourceCulture);
            }
        }

        internal static String Horoscope4821 {
            get {
                return ResourceManager.GetString("Horoscope4821", resourceCulture);
            }
        }

        internal static String Horoscope4822 {
            get {
                return ResourceManager.GetString("Horoscope4822", resourceCulture);
            }
        }

        internal static String Horoscope4823 {
            get {
                return ResourceManager.GetString("Horoscope4823", resourceCulture);
            }
        }

        internal static String Horoscope4824 {
            get {
                return ResourceManager.GetString("Horoscope4824", resourceCulture);
            }
        }

        internal static String Horoscope4825 {
            get {
                return ResourceManager.GetString("Horoscope4825", resourceCulture);
            }
        }

        internal static String Horoscope4826 {
            get {
                return ResourceManager.GetString("Horoscope4826", resourceCulture);
            }
        }

        internal static String Horoscope4827 {
            get {
                return ResourceManager.GetString("Horoscope4827", resourceCulture);
            }
        }

        internal static String Horoscope4828 {
            get {
                return ResourceManager.GetString("Horoscope4828", resourceCulture);
            }
        }

        internal static String Horoscope4829 {
            get {
                return ResourceManager.GetString("Horoscope4829", resourceCulture);
            }
        }

        internal static String Horoscope483 {
            get {
                return ResourceManager.GetString("Horoscope483", resourceCulture);
            }
        }

        internal static String Horoscope4830 {
            get {
                return ResourceManager.GetString("Horoscope4830", resourceCulture);
            }
        }

        internal static String Horoscope4831 {
            get {
                return ResourceManager.GetString("Horoscope4831", resourceCulture);
            }
        }

        internal static String Horoscope4832 {
            get {
                return ResourceManager.GetString("Horoscope4832", resourceCulture);
            }
        }

        internal static String Horoscope4833 {
            get {
                return ResourceManager.GetString("Horoscope4833", resourceCulture);
            }
        }

        internal static String Horoscope4834 {
            get {
                return ResourceManager.GetString("Horoscope4834", resourceCulture);
            }
        }

        internal static String Horoscope4835 {
            get {
                return ResourceManager.GetString("Horoscope4835", resourceCulture);
            }
        }

        internal static String Horoscope4836 {
            get {
                return ResourceManager.GetString("Horoscope4836", resourceCulture);
            }
        }

        internal static String Horoscope4837 {
            get {
                return ResourceManager.GetString("Horoscope4837", resourceCulture);
            }
        }

        internal static String Horoscope4838 {
            get {
                return ResourceManager.GetString("Horoscope4838", resourceCulture);
            }
        }

        internal static String Horoscope4839 {
            get {
                return ResourceManager.GetString("Horoscope4839", resourceCulture);
            }
        }

        internal static String Horoscope484 {
            get {
                return ResourceManager.GetString("Horoscope484", resourceCulture);
            }
        }

        internal static String Horoscope4840 {
            get {
                return ResourceManager.GetString("Horoscope4840", resourceCulture);
            }
        }

        internal static String Horoscope4841 {
            get {
                return ResourceManager.GetString("Horoscope4841", resourceCulture);
            }
        }

        internal static String Horoscope4842 {
            get {
                return ResourceManager.GetString("Horoscope4842", resourceCulture);
            }
        }

        internal static String Horoscope4843 {
            get {
                return ResourceManager.GetString("Horoscope4843", resourceCulture);
            }
        }

        internal static String Horoscope4844 {
            get {
                return ResourceManager.GetString("Horoscope4844", resourceCulture);
            }
        }

        internal static String Horoscope4845 {
            get {
                return ResourceManager.GetString("Horoscope4845", resourceCulture);
            }
        }

        internal static String Horoscope4846 {
            get {
                return ResourceManager.GetString("Horoscope4846", resourceCulture);
            }
        }

        internal static String Horoscope4847 {
            get {
                return ResourceManager.GetString("Horoscope4847", resourceCulture);
            }
        }

        internal static String Horoscope4848 {
            get {
                return ResourceManager.GetString("Horoscope4848", resourceCulture);
            }
        }

        internal static String Horoscope4849 {
            get {
                return ResourceManager.GetString("Horoscope4849", resourceCulture);
            }
        }

        internal static String Horoscope485 {
            get {
                return ResourceManager.GetString("Horoscope485", resourceCulture);
            }
        }

        internal static String Horoscope4850 {
            get {
                return ResourceManager.GetString("Horoscope4850", resourceCulture);
            }
        }

        internal static String Horoscope4851 {
            get {
                return ResourceManager.GetString("Horoscope4851", resourceCulture);
            }
        }

        internal static String Horoscope4852 {
            get {
                return ResourceManager.GetString("Horoscope4852", resourceCulture);
            }
        }

        internal static String Horoscope4853 {
            get {
                return ResourceManager.GetString("Horoscope4853", resourceCulture);
            }
        }

        internal static String Horoscope4854 {
            get {
                return ResourceManager.GetString("Horoscope4854", resourceCulture);
            }
        }

        internal static String Horoscope4855 {
            get {
                return ResourceManager.GetString("Horoscope4855", resourceCulture);
            }
        }

        internal static String Horoscope4856 {
            get {
                return ResourceManager.GetString("Horoscope4856", resourceCulture);
            }
        }

        internal static String Horoscope4857 {
            get {
                return ResourceManager.GetString("Horoscope4857", resourceCulture);
            }
        }

        internal static String Horoscope4858 {
            get {
                return ResourceManager.GetString("Horoscope4858", resourceCulture);
            }
        }

        internal static String Horoscope4859 {
            get {
                return ResourceManager.GetString("Horoscope4859", resourceCulture);
            }
        }

        internal static String Horoscope486 {
            get {
                return ResourceManager.GetString("Horoscope486", resourceCulture);
            }
        }

        internal static String Horoscope4860 {
            get {
                return ResourceManager.GetString("Horoscope4860", resourceCulture);
            }
        }

        internal static String Horoscope4861 {
            get {
                return ResourceManager.GetString("Horoscope4861", resourceCulture);
            }
        }

        internal static String Horoscope4862 {
            get {
                return ResourceManager.GetString("Horoscope4862", resourceCulture);
            }
        }

        internal static String Horoscope4863 {
            get {
                return ResourceManager.GetString("Horoscope4863", resourceCulture);
            }
        }

        internal static String Horoscope4864 {
            get {
                return ResourceManager.GetString("Horoscope4864", resourceCulture);
            }
        }

        internal static String Horoscope4865 {
            get {
                return ResourceManager.GetString("Horoscope4865", resourceCulture);
            }
        }

        internal static String Horoscope4866 {
            get {
                return ResourceManager.GetString("Horoscope4866", resourceCulture);
            }
        }

        internal static String Horoscope4867 {
            get {
                return ResourceManager.GetString("Horoscope4867", resourceCulture);
            }
        }

        internal static String Horoscope4868 {
            get {
                return ResourceManager.GetString("Horoscope4868", resourceCulture);
            }
        }

        internal static String Horoscope4869 {
            get {
                return ResourceManager.GetString("Horoscope4869", resourceCulture);
            }
        }

        internal static String Horoscope487 {
            get {
                return ResourceManager.GetString("Horoscope487", resourceCulture);
            }
        }

        internal static String Horoscope4870 {
            get {
                return ResourceManager.GetString("Horoscope4870", resourceCulture);
            }
        }

        internal static String Horoscope4871 {
            get {
                return ResourceManager.GetString("Horoscope4871", resourceCulture);
            }
        }

        internal static String Horoscope4872 {
            get {
                return ResourceManager.GetString("Horoscope4872", resourceCulture);
            }
        }

        internal static String Horoscope4873 {
            get {
                return ResourceManager.GetString("Horoscope4873", resourceCulture);
            }
        }

        internal static String Horoscope4874 {
            get {
                return ResourceManager.GetString("Horoscope4874", resourceCulture);
            }
        }

        internal static String Horoscope4875 {
            get {
                return ResourceManager.GetString("Horoscope4875", resourceCulture);
            }
        }

        internal static String Horoscope4876 {
            get {
                return ResourceManager.GetString("Horoscope4876", resourceCulture);
            }
        }

        internal static String Horoscope4877 {
            get {
                return ResourceManager.GetString("Horoscope4877", resourceCulture);
            }
        }

        internal static String Horoscope4878 {
            get {
                return ResourceManager.GetString("Horoscope4878", resourceCulture);
            }
        }

        internal static String Horoscope4879 {
            get {
                return ResourceManager.GetString("Horoscope4879", resourceCulture);
            }
        }

        internal static String Horoscope488 {
            get {
                return ResourceManager.GetString("Horoscope488", resourceCulture);
            }
        }

        internal static String Horoscope4880 {
            get {
                return ResourceManager.GetString("Horoscope4880", resourceCulture);
            }
        }

        internal static String Horoscope4881 {
            get {
                return ResourceManager.GetString("Horoscope4881", resourceCulture);
            }
        }

        internal static String Horoscope4882 {
            get {
                return ResourceManager.GetString("Horoscope4882", resourceCulture);
            }
        }

        internal static String Horoscope4883 {
            get {
                return ResourceManager.GetString("Horoscope4883", resourceCulture);
            }
        }

        internal static String Horoscope4884 {
            get {
                return ResourceManager.GetString("Horoscope4884", resourceCulture);
            }
        }

        internal static String Horoscope4885 {
            get {
                return ResourceManager.GetString("Horoscope4885", resourceCulture);
            }
        }

        internal static String Horoscope4886 {
            get {
                return ResourceManager.GetString("Horoscope4886", resourceCulture);
            }
        }

        internal static String Horoscope4887 {
            get {
                return ResourceManager.GetString("Horoscope4887", resourceCulture);
            }
        }

        internal static String Horoscope4888 {
            get {
                return ResourceManager.GetString("Horoscope4888", resourceCulture);
            }
        }

        internal static String Horoscope4889 {
            get {
                return ResourceManager.GetString("Horoscope4889", resourceCulture);
            }
        }

        internal static String Horoscope489 {
            get {
                return ResourceManager.GetString("Horoscope489", resourceCulture);
            }
        }

        internal static String Horoscope4890 {
            get {
                return ResourceManager.GetString("Horoscope4890", resourceCulture);
            }
        }

        internal static String Horoscope4891 {
            get {
                return ResourceManager.GetString("Horoscope4891", resourceCulture);
            }
        }

        internal static String Horoscope4892 {
            get {
                return ResourceManager.GetString("Horoscope4892", resourceCulture);
            }
        }

        internal static String Horoscope4893 {
            get {
                return ResourceManager.GetString("Horoscope4893", resourceCulture);
            }
        }

        internal static String Horoscope4894 {
            get {
                return ResourceManager.GetString("Horoscope4894", resourceCulture);
            }
        }

        internal static String Horoscope4895 {
            get {
                return ResourceManager.GetString("Horoscope4895", resourceCulture);
            }
        }

        internal static String Horoscope4896 {
            get {
                return ResourceManager.GetString("Horoscope4896", resourceCulture);
            }
        }

        internal static String Horoscope4897 {
            get {
                return ResourceManager.GetString("Horoscope4897", resourceCulture);
            }
        }

        internal static String Horoscope4898 {
            get {
                return ResourceManager.GetString("Horoscope4898", resourceCulture);
            }
        }

        internal static String Horoscope4899 {
            get {
                return ResourceManager.GetString("Horoscope4899", resourceCulture);
            }
        }

        internal static String Horoscope49 {
            get {
                return ResourceManager.GetString("Horoscope49", resourceCulture);
            }
        }

        internal static String Horoscope490 {
            get {
                return ResourceManager.GetString("Horoscope490", resourceCulture);
            }
        }

        internal static String Horoscope4900 {
            get {
                return ResourceManager.GetString("Horoscope4900", resourceCulture);
            }
        }

        internal static String Horoscope4901 {
            get {
                return ResourceManager.GetString("Horoscope4901", resourceCulture);
            }
        }

        internal static String Horoscope4902 {
            get {
                return ResourceManager.GetString("Horoscope4902", resourceCulture);
            }
        }

        internal static String Horoscope4903 {
            get {
                return ResourceManager.GetString("Horoscope4903", resourceCulture);
            }
        }

        internal static String Horoscope4904 {
            get {
                return ResourceManager.GetString("Horoscope4904", resourceCulture);
            }
        }

        internal static String Horoscope4905 {
            get {
                return ResourceManager.GetString("Horoscope4905", resourceCulture);
            }
        }

        internal static String Horoscope4906 {
            get {
                return ResourceManager.GetString("Horoscope4906", resourceCulture);
            }
        }

        internal static String Horoscope4907 {
            get {
                return ResourceManager.GetString("Horoscope4907", resourceCulture);
            }
        }

        internal static String Horoscope4908 {
            get {
                return ResourceManager.GetString("Horoscope4908", resourceCulture);
            }
        }

        internal static String Horoscope4909 {
            get {
                return ResourceManager.GetString("Horoscope4909", resourceCulture);
            }
        }

        internal static String Horoscope491 {
            get {
                return ResourceManager.GetString("Horoscope491", resourceCulture);
            }
        }

        internal static String Horoscope4910 {
            get {
                return ResourceManager.GetString("Horoscope4910", resourceCulture);
            }
        }

        internal static String Horoscope4911 {
            get {
                return ResourceManager.GetString("Horoscope4911", resourceCulture);
            }
        }

        internal static String Horoscope4912 {
            get {
                return ResourceManager.GetString("Horoscope4912", resourceCulture);
            }
        }

        internal static String Horoscope4913 {
            get {
                return ResourceManager.GetString("Horoscope4913", resourceCulture);
            }
        }

        internal static String Horoscope4914 {
            get {
                return ResourceManager.GetString("Horoscope4914", resourceCulture);
            }
        }

        internal static String Horoscope4915 {
            get {
                return ResourceManager.GetString("Horoscope4915", resourceCulture);
            }
        }

        internal static String Horoscope4916 {
            get {
                return ResourceManager.GetString("Horoscope4916", resourceCulture);
            }
        }

        internal static String Horoscope4917 {
            get {
                return ResourceManager.GetString("Horoscope4917", resourceCulture);
            }
        }

        internal static String Horoscope4918 {
            get {
                return ResourceManager.GetString("Horoscope4918", resourceCulture);
            }
        }

        internal static String Horoscope4919 {
            get {
                return ResourceManager.GetString("Horoscope4919", resourceCulture);
            }
        }

        internal static String Horoscope492 {
            get {
                return ResourceManager.GetString("Horoscope492", resourceCulture);
            }
        }

        internal static String Horoscope4920 {
            get {
                return ResourceManager.GetString("Horoscope4920", resourceCulture);
            }
        }

        internal static String Horoscope4921 {
            get {
                return ResourceManager.GetString("Horoscope4921", resourceCulture);
            }
        }

        internal static String Horoscope4922 {
            get {
                return ResourceManager.GetString("Horoscope4922", resourceCulture);
            }
        }

        internal static String Horoscope4923 {
            get {
                return ResourceManager.GetString("Horoscope4923", resourceCulture);
            }
        }

        internal static String Horoscope4924 {
            get {
                return ResourceManager.GetString("Horoscope4924", resourceCulture);
            }
        }

        internal static String Horoscope4925 {
            get {
                return ResourceManager.GetString("Horoscope4925", resourceCulture);
            }
        }

        internal static String Horoscope4926 {
            get {
                return ResourceManager.GetString("Horoscope4926", resourceCulture);
            }
        }

        internal static String Horoscope4927 {
            get {
                return ResourceManager.GetString("Horoscope4927", resourceCulture);
            }
        }

        internal static String Horoscope4928 {
            get {
                return ResourceManager.GetString("Horoscope4928", resourceCulture);
            }
        }

        internal static String Horoscope4929 {
            get {
                return ResourceManager.GetString("Horoscope4929", resourceCulture);
            }
        }

        internal static String Horoscope493 {
            get {
                return ResourceManager.GetString("Horoscope493", resourceCulture);
            }
        }

        internal static String Horoscope4930 {
            get {
                return ResourceManager.GetString("Horoscope4930", resourceCulture);
            }
        }

        internal static String Horoscope4931 {
            get {
                return ResourceManager.GetString("Horoscope4931", resourceCulture);
            }
        }

        internal static String Horoscope4932 {
            get {
                return ResourceManager.GetString("Horoscope4932", resourceCulture);
            }
        }

        internal static String Horoscope4933 {
            get {
                return ResourceManager.GetString("Horoscope4933", resourceCulture);
            }
        }

        internal static String Horoscope4934 {
            get {
                return ResourceManager.GetString("Horoscope4934", resourceCulture);
            }
        }

        internal static String Horoscope4935 {
            get {
                return ResourceManager.GetString("Horoscope4935", resourceCulture);
            }
        }

        internal static String Horoscope4936 {
            get {
                return ResourceManager.GetString("Horoscope4936", resourceCulture);
            }
        }

        internal static String Horoscope4937 {
            get {
                return ResourceManager.GetString("Horoscope4937", resourceCulture);
            }
        }

        internal static String Horoscope4938 {
            get {
                return ResourceManager.GetString("Horoscope4938", resourceCulture);
            }
        }

        internal static String Horoscope4939 {
            get {
                return ResourceManager.GetString("Horoscope4939", resourceCulture);
            }
        }

        internal static String Horoscope494 {
            get {
                return ResourceManager.GetString("Horoscope494", resourceCulture);
            }
        }

        internal static String Horoscope4940 {
            get {
                return ResourceManager.GetString("Horoscope4940", resourceCulture);
            }
        }

        internal static String Horoscope4941 {
            get {
                return ResourceManager.GetString("Horoscope4941", resourceCulture);
            }
        }

        internal static String Horoscope4942 {
            get {
                return ResourceManager.GetString("Horoscope4942", resourceCulture);
            }
        }

        internal static String Horoscope4943 {
            get {
                return ResourceManager.GetString("Horoscope4943", resourceCulture);
            }
        }

        internal static String Horoscope4944 {
            get {
                return ResourceManager.GetString("Horoscope4944", resourceCulture);
            }
        }

        internal static String Horoscope4945 {
            get {
                return ResourceManager.GetString("Horoscope4945", resourceCulture);
            }
        }

        internal static String Horoscope4946 {
            get {
                return ResourceManager.GetString("Horoscope4946", resourceCulture);
            }
        }
    }
}
