namespace LorveRia.CommonResources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class ResourceHoroscope {

        internal static string Horoscope7801 {
            get {
                return ResourceManager.GetString("Horoscope7801", resourceCulture);
            }
        }
        
        internal static string Horoscope7802 {
            get {
                return ResourceManager.GetString("Horoscope7802", resourceCulture);
            }
        }
        
        internal static string Horoscope7803 {
            get {
                return ResourceManager.GetString("Horoscope7803", resourceCulture);
            }
        }
        
        internal static string Horoscope7804 {
            get {
                return ResourceManager.GetString("Horoscope7804", resourceCulture);
            }
        }
        
        internal static string Horoscope7805 {
            get {
                return ResourceManager.GetString("Horoscope7805", resourceCulture);
            }
        }
        
        internal static string Horoscope7806 {
            get {
                return ResourceManager.GetString("Horoscope7806", resourceCulture);
            }
        }
        
        internal static string Horoscope7807 {
            get {
                return ResourceManager.GetString("Horoscope7807", resourceCulture);
            }
        }
        
        internal static string Horoscope7808 {
            get {
                return ResourceManager.GetString("Horoscope7808", resourceCulture);
            }
        }
        
        internal static string Horoscope7809 {
            get {
                return ResourceManager.GetString("Horoscope7809", resourceCulture);
            }
        }
        
        internal static string Horoscope781 {
            get {
                return ResourceManager.GetString("Horoscope781", resourceCulture);
            }
        }
        
        internal static string Horoscope7810 {
            get {
                return ResourceManager.GetString("Horoscope7810", resourceCulture);
            }
        }
        
        internal static string Horoscope7811 {
            get {
                return ResourceManager.GetString("Horoscope7811", resourceCulture);
            }
        }
        
        internal static string Horoscope7812 {
            get {
                return ResourceManager.GetString("Horoscope7812", resourceCulture);
            }
        }
        
        internal static string Horoscope7813 {
            get {
                return ResourceManager.GetString("Horoscope7813", resourceCulture);
            }
        }
        
        internal static string Horoscope7814 {
            get {
                return ResourceManager.GetString("Horoscope7814", resourceCulture);
            }
        }
        
        internal static string Horoscope7815 {
            get {
                return ResourceManager.GetString("Horoscope7815", resourceCulture);
            }
        }
        
        internal static string Horoscope7816 {
            get {
                return ResourceManager.GetString("Horoscope7816", resourceCulture);
            }
        }
        
        internal static string Horoscope7817 {
            get {
                return ResourceManager.GetString("Horoscope7817", resourceCulture);
            }
        }
        
        internal static string Horoscope7818 {
            get {
                return ResourceManager.GetString("Horoscope7818", resourceCulture);
            }
        }
        
        internal static string Horoscope7819 {
            get {
                return ResourceManager.GetString("Horoscope7819", resourceCulture);
            }
        }
        
        internal static string Horoscope782 {
            get {
                return ResourceManager.GetString("Horoscope782", resourceCulture);
            }
        }
        
        internal static string Horoscope7820 {
            get {
                return ResourceManager.GetString("Horoscope7820", resourceCulture);
            }
        }
        
        internal static string Horoscope7821 {
            get {
                return ResourceManager.GetString("Horoscope7821", resourceCulture);
            }
        }
        
        internal static string Horoscope7822 {
            get {
                return ResourceManager.GetString("Horoscope7822", resourceCulture);
            }
        }
        
        internal static string Horoscope7823 {
            get {
                return ResourceManager.GetString("Horoscope7823", resourceCulture);
            }
        }
        
        internal static string Horoscope7824 {
            get {
                return ResourceManager.GetString("Horoscope7824", resourceCulture);
            }
        }
        
        internal static string Horoscope7825 {
            get {
                return ResourceManager.GetString("Horoscope7825", resourceCulture);
            }
        }
        
        internal static string Horoscope7826 {
            get {
                return ResourceManager.GetString("Horoscope7826", resourceCulture);
            }
        }
        
        internal static string Horoscope7827 {
            get {
                return ResourceManager.GetString("Horoscope7827", resourceCulture);
            }
        }
        
        internal static string Horoscope7828 {
            get {
                return ResourceManager.GetString("Horoscope7828", resourceCulture);
            }
        }
        
        internal static string Horoscope7829 {
            get {
                return ResourceManager.GetString("Horoscope7829", resourceCulture);
            }
        }
        
        internal static string Horoscope783 {
            get {
                return ResourceManager.GetString("Horoscope783", resourceCulture);
            }
        }
        
        internal static string Horoscope7830 {
            get {
                return ResourceManager.GetString("Horoscope7830", resourceCulture);
            }
        }
        
        internal static string Horoscope7831 {
            get {
                return ResourceManager.GetString("Horoscope7831", resourceCulture);
            }
        }
        
        internal static string Horoscope7832 {
            get {
                return ResourceManager.GetString("Horoscope7832", resourceCulture);
            }
        }
        
        internal static string Horoscope7833 {
            get {
                return ResourceManager.GetString("Horoscope7833", resourceCulture);
            }
        }
        
        internal static string Horoscope7834 {
            get {
                return ResourceManager.GetString("Horoscope7834", resourceCulture);
            }
        }
        
        internal static string Horoscope7835 {
            get {
                return ResourceManager.GetString("Horoscope7835", resourceCulture);
            }
        }
        
        internal static string Horoscope7836 {
            get {
                return ResourceManager.GetString("Horoscope7836", resourceCulture);
            }
        }
        
        internal static string Horoscope7837 {
            get {
                return ResourceManager.GetString("Horoscope7837", resourceCulture);
            }
        }
        
        internal static string Horoscope7838 {
            get {
                return ResourceManager.GetString("Horoscope7838", resourceCulture);
            }
        }
        
        internal static string Horoscope7839 {
            get {
                return ResourceManager.GetString("Horoscope7839", resourceCulture);
            }
        }
        
        internal static string Horoscope784 {
            get {
                return ResourceManager.GetString("Horoscope784", resourceCulture);
            }
        }
        
        internal static string Horoscope7840 {
            get {
                return ResourceManager.GetString("Horoscope7840", resourceCulture);
            }
        }
        
        internal static string Horoscope7841 {
            get {
                return ResourceManager.GetString("Horoscope7841", resourceCulture);
            }
        }
        
        internal static string Horoscope7842 {
            get {
                return ResourceManager.GetString("Horoscope7842", resourceCulture);
            }
        }
        
        internal static string Horoscope7843 {
            get {
                return ResourceManager.GetString("Horoscope7843", resourceCulture);
            }
        }
        
        internal static string Horoscope7844 {
            get {
                return ResourceManager.GetString("Horoscope7844", resourceCulture);
            }
        }
        
        internal static string Horoscope7845 {
            get {
                return ResourceManager.GetString("Horoscope7845", resourceCulture);
            }
        }
        
        internal static string Horoscope7846 {
            get {
                return ResourceManager.GetString("Horoscope7846", resourceCulture);
            }
        }
        
        internal static string Horoscope7847 {
            get {
                return ResourceManager.GetString("Horoscope7847", resourceCulture);
            }
        }
        
        internal static string Horoscope7848 {
            get {
                return ResourceManager.GetString("Horoscope7848", resourceCulture);
            }
        }
        
        internal static string Horoscope7849 {
            get {
                return ResourceManager.GetString("Horoscope7849", resourceCulture);
            }
        }
        
        internal static string Horoscope785 {
            get {
                return ResourceManager.GetString("Horoscope785", resourceCulture);
            }
        }
        
        internal static string Horoscope7850 {
            get {
                return ResourceManager.GetString("Horoscope7850", resourceCulture);
            }
        }
        
        internal static string Horoscope7851 {
            get {
                return ResourceManager.GetString("Horoscope7851", resourceCulture);
            }
        }
        
        internal static string Horoscope7852 {
            get {
                return ResourceManager.GetString("Horoscope7852", resourceCulture);
            }
        }
        
        internal static string Horoscope7853 {
            get {
                return ResourceManager.GetString("Horoscope7853", resourceCulture);
            }
        }
        
        internal static string Horoscope7854 {
            get {
                return ResourceManager.GetString("Horoscope7854", resourceCulture);
            }
        }
        
        internal static string Horoscope7855 {
            get {
                return ResourceManager.GetString("Horoscope7855", resourceCulture);
            }
        }
        
        internal static string Horoscope7856 {
            get {
                return ResourceManager.GetString("Horoscope7856", resourceCulture);
            }
        }
        
        internal static string Horoscope7857 {
            get {
                return ResourceManager.GetString("Horoscope7857", resourceCulture);
            }
        }
        
        internal static string Horoscope7858 {
            get {
                return ResourceManager.GetString("Horoscope7858", resourceCulture);
            }
        }
        
        internal static string Horoscope7859 {
            get {
                return ResourceManager.GetString("Horoscope7859", resourceCulture);
            }
        }
        
        internal static string Horoscope786 {
            get {
                return ResourceManager.GetString("Horoscope786", resourceCulture);
            }
        }
        
        internal static string Horoscope7860 {
            get {
                return ResourceManager.GetString("Horoscope7860", resourceCulture);
            }
        }
        
        internal static string Horoscope7861 {
            get {
                return ResourceManager.GetString("Horoscope7861", resourceCulture);
            }
        }
        
        internal static string Horoscope7862 {
            get {
                return ResourceManager.GetString("Horoscope7862", resourceCulture);
            }
        }
        
        internal static string Horoscope7863 {
            get {
                return ResourceManager.GetString("Horoscope7863", resourceCulture);
            }
        }
        
        internal static string Horoscope7864 {
            get {
                return ResourceManager.GetString("Horoscope7864", resourceCulture);
            }
        }
        
        internal static string Horoscope7865 {
            get {
                return ResourceManager.GetString("Horoscope7865", resourceCulture);
            }
        }
        
        internal static string Horoscope7866 {
            get {
                return ResourceManager.GetString("Horoscope7866", resourceCulture);
            }
        }
        
        internal static string Horoscope7867 {
            get {
                return ResourceManager.GetString("Horoscope7867", resourceCulture);
            }
        }
        
        internal static string Horoscope7868 {
            get {
                return ResourceManager.GetString("Horoscope7868", resourceCulture);
            }
        }
        
        internal static string Horoscope7869 {
            get {
                return ResourceManager.GetString("Horoscope7869", resourceCulture);
            }
        }
        
        internal static string Horoscope787 {
            get {
                return ResourceManager.GetString("Horoscope787", resourceCulture);
            }
        }
        
        internal static string Horoscope7870 {
            get {
                return ResourceManager.GetString("Horoscope7870", resourceCulture);
            }
        }
        
        internal static string Horoscope7871 {
            get {
                return ResourceManager.GetString("Horoscope7871", resourceCulture);
            }
        }
        
        internal static string Horoscope7872 {
            get {
                return ResourceManager.GetString("Horoscope7872", resourceCulture);
            }
        }
        
        internal static string Horoscope7873 {
            get {
                return ResourceManager.GetString("Horoscope7873", resourceCulture);
            }
        }
        
        internal static string Horoscope7874 {
            get {
                return ResourceManager.GetString("Horoscope7874", resourceCulture);
            }
        }
        
        internal static string Horoscope7875 {
            get {
                return ResourceManager.GetString("Horoscope7875", resourceCulture);
            }
        }
        
        internal static string Horoscope7876 {
            get {
                return ResourceManager.GetString("Horoscope7876", resourceCulture);
            }
        }
        
        internal static string Horoscope7877 {
            get {
                return ResourceManager.GetString("Horoscope7877", resourceCulture);
            }
        }
        
        internal static string Horoscope7878 {
            get {
                return ResourceManager.GetString("Horoscope7878", resourceCulture);
            }
        }
        
        internal static string Horoscope7879 {
            get {
                return ResourceManager.GetString("Horoscope7879", resourceCulture);
            }
        }
        
        internal static string Horoscope788 {
            get {
                return ResourceManager.GetString("Horoscope788", resourceCulture);
            }
        }
        
        internal static string Horoscope7880 {
            get {
                return ResourceManager.GetString("Horoscope7880", resourceCulture);
            }
        }
        
        internal static string Horoscope7881 {
            get {
                return ResourceManager.GetString("Horoscope7881", resourceCulture);
            }
        }
        
        internal static string Horoscope7882 {
            get {
                return ResourceManager.GetString("Horoscope7882", resourceCulture);
            }
        }
        
        internal static string Horoscope7883 {
            get {
                return ResourceManager.GetString("Horoscope7883", resourceCulture);
            }
        }
        
        internal static string Horoscope7884 {
            get {
                return ResourceManager.GetString("Horoscope7884", resourceCulture);
            }
        }
        
        internal static string Horoscope7885 {
            get {
                return ResourceManager.GetString("Horoscope7885", resourceCulture);
            }
        }
        
        internal static string Horoscope7886 {
            get {
                return ResourceManager.GetString("Horoscope7886", resourceCulture);
            }
        }
        
        internal static string Horoscope7887 {
            get {
                return ResourceManager.GetString("Horoscope7887", resourceCulture);
            }
        }
        
        internal static string Horoscope7888 {
            get {
                return ResourceManager.GetString("Horoscope7888", resourceCulture);
            }
        }
        
        internal static string Horoscope7889 {
            get {
                return ResourceManager.GetString("Horoscope7889", resourceCulture);
            }
        }
        
        internal static string Horoscope789 {
            get {
                return ResourceManager.GetString("Horoscope789", resourceCulture);
            }
        }
        
        internal static string Horoscope7890 {
            get {
                return ResourceManager.GetString("Horoscope7890", resourceCulture);
            }
        }
        
        internal static string Horoscope7891 {
            get {
                return ResourceManager.GetString("Horoscope7891", resourceCulture);
            }
        }
        
        internal static string Horoscope7892 {
            get {
                return ResourceManager.GetString("Horoscope7892", resourceCulture);
            }
        }
        
        internal static string Horoscope7893 {
            get {
                return ResourceManager.GetString("Horoscope7893", resourceCulture);
            }
        }
        
        internal static string Horoscope7894 {
            get {
                return ResourceManager.GetString("Horoscope7894", resourceCulture);
            }
        }
        
        internal static string Horoscope7895 {
            get {
                return ResourceManager.GetString("Horoscope7895", resourceCulture);
            }
        }
        
        internal static string Horoscope7896 {
            get {
                return ResourceManager.GetString("Horoscope7896", resourceCulture);
            }
        }
        
        internal static string Horoscope7897 {
            get {
                return ResourceManager.GetString("Horoscope7897", resourceCulture);
            }
        }
        
        internal static string Horoscope7898 {
            get {
                return ResourceManager.GetString("Horoscope7898", resourceCulture);
            }
        }
        
        internal static string Horoscope7899 {
            get {
                return ResourceManager.GetString("Horoscope7899", resourceCulture);
            }
        }
        
        internal static string Horoscope79 {
            get {
                return ResourceManager.GetString("Horoscope79", resourceCulture);
            }
        }
        
        internal static string Horoscope790 {
            get {
                return ResourceManager.GetString("Horoscope790", resourceCulture);
            }
        }
        
        internal static string Horoscope7900 {
            get {
                return ResourceManager.GetString("Horoscope7900", resourceCulture);
            }
        }
        
        internal static string Horoscope7901 {
            get {
                return ResourceManager.GetString("Horoscope7901", resourceCulture);
            }
        }
        
        internal static string Horoscope7902 {
            get {
                return ResourceManager.GetString("Horoscope7902", resourceCulture);
            }
        }
        
        internal static string Horoscope7903 {
            get {
                return ResourceManager.GetString("Horoscope7903", resourceCulture);
            }
        }
        
        internal static string Horoscope7904 {
            get {
                return ResourceManager.GetString("Horoscope7904", resourceCulture);
            }
        }
        
        internal static string Horoscope7905 {
            get {
                return ResourceManager.GetString("Horoscope7905", resourceCulture);
            }
        }
        
        internal static string Horoscope7906 {
            get {
                return ResourceManager.GetString("Horoscope7906", resourceCulture);
            }
        }
        
        internal static string Horoscope7907 {
            get {
                return ResourceManager.GetString("Horoscope7907", resourceCulture);
            }
        }
        
        internal static string Horoscope7908 {
            get {
                return ResourceManager.GetString("Horoscope7908", resourceCulture);
            }
        }
        
        internal static string Horoscope7909 {
            get {
                return ResourceManager.GetString("Horoscope7909", resourceCulture);
            }
        }
        
        internal static string Horoscope791 {
            get {
                return ResourceManager.GetString("Horoscope791", resourceCulture);
            }
        }
        
        internal static string Horoscope7910 {
            get {
                return ResourceManager.GetString("Horoscope7910", resourceCulture);
            }
        }
        
        internal static string Horoscope7911 {
            get {
                return ResourceManager.GetString("Horoscope7911", resourceCulture);
            }
        }
        
        internal static string Horoscope7912 {
            get {
                return ResourceManager.GetString("Horoscope7912", resourceCulture);
            }
        }
        
        internal static string Horoscope7913 {
            get {
                return ResourceManager.GetString("Horoscope7913", resourceCulture);
            }
        }
        
        internal static string Horoscope7914 {
            get {
                return ResourceManager.GetString("Horoscope7914", resourceCulture);
            }
        }
        
        internal static string Horoscope7915 {
            get {
                return ResourceManager.GetString("Horoscope7915", resourceCulture);
            }
        }
        
        internal static string Horoscope7916 {
            get {
                return ResourceManager.GetString("Horoscope7916", resourceCulture);
            }
        }
        
        internal static string Horoscope7917 {
            get {
                return ResourceManager.GetString("Horoscope7917", resourceCulture);
            }
        }
        
        internal static string Horoscope7918 {
            get {
                return ResourceManager.GetString("Horoscope7918", resourceCulture);
            }
        }
        
        internal static string Horoscope7919 {
            get {
                return ResourceManager.GetString("Horoscope7919", resourceCulture);
            }
        }
        
        internal static string Horoscope792 {
            get {
                return ResourceManager.GetString("Horoscope792", resourceCulture);
            }
        }
        
        internal static string Horoscope7920 {
            get {
                return ResourceManager.GetString("Horoscope7920", resourceCulture);
            }
        }
        
        internal static string Horoscope7921 {
            get {
                return ResourceManager.GetString("Horoscope7921", resourceCulture);
            }
        }
        
        internal static string Horoscope7922 {
            get {
                return ResourceManager.GetString("Horoscope7922", resourceCulture);
            }
        }
        
        internal static string Horoscope7923 {
            get {
                return ResourceManager.GetString("Horoscope7923", resourceCulture);
            }
        }
        
        internal static string Horoscope7924 {
            get {
                return ResourceManager.GetString("Horoscope7924", resourceCulture);
            }
        }
        
        internal static string Horoscope7925 {
            get {
                return ResourceManager.GetString("Horoscope7925", resourceCulture);
            }
        }
        
        internal static string Horoscope7926 {
            get {
                return ResourceManager.GetString("Horoscope7926", resourceCulture);
            }
        }
        
        internal static string Horoscope7927 {
            get {
                return ResourceManager.GetString("Horoscope7927", resourceCulture);
            }
        }
        
        internal static string Horoscope7928 {
            get {
                return ResourceManager.GetString("Horoscope7928", resourceCulture);
            }
        }
        
        internal static string Horoscope7929 {
            get {
                return ResourceManager.GetString("Horoscope7929", resourceCulture);
            }
        }
        
        internal static string Horoscope793 {
            get {
                return ResourceManager.GetString("Horoscope793", resourceCulture);
            }
        }
        
        internal static string Horoscope7930 {
            get {
                return ResourceManager.GetString("Horoscope7930", resourceCulture);
            }
        }
        
        internal static string Horoscope7931 {
            get {
                return ResourceManager.GetString("Horoscope7931", resourceCulture);
            }
        }
        
        internal static string Horoscope7932 {
            get {
                return ResourceManager.GetString("Horoscope7932", resourceCulture);
            }
        }
        
        internal static string Horoscope7933 {
            get {
                return ResourceManager.GetString("Horoscope7933", resourceCulture);
            }
        }
        
        internal static string Horoscope7934 {
            get {
                return ResourceManager.GetString("Horoscope7934", resourceCulture);
            }
        }
        
        internal static string Horoscope7935 {
            get {
                return ResourceManager.GetString("Horoscope7935", resourceCulture);
            }
        }
        
        internal static string Horoscope7936 {
            get {
                return ResourceManager.GetString("Horoscope7936", resourceCulture);
            }
        }
        
        internal static string Horoscope7937 {
            get {
                return ResourceManager.GetString("Horoscope7937", resourceCulture);
            }
        }
        
        internal static string Horoscope7938 {
            get {
                return ResourceManager.GetString("Horoscope7938", resourceCulture);
            }
        }
        
        internal static string Horoscope7939 {
            get {
                return ResourceManager.GetString("Horoscope7939", resourceCulture);
            }
        }
        
        internal static string Horoscope794 {
            get {
                return ResourceManager.GetString("Horoscope794", resourceCulture);
            }
        }
        
        internal static string Horoscope7940 {
            get {
                return ResourceManager.GetString("Horoscope7940", resourceCulture);
            }
        }
        
        internal static string Horoscope7941 {
            get {
                return ResourceManager.GetString("Horoscope7941", resourceCulture);
            }
        }
        
        internal static string Horoscope7942 {
            get {
                return ResourceManager.GetString("Horoscope7942", resourceCulture);
            }
        }
        
        internal static string Horoscope7943 {
            get {
                return ResourceManager.GetString("Horoscope7943", resourceCulture);
            }
        }
        
        internal static string Horoscope7944 {
            get {
                return ResourceManager.GetString("Horoscope7944", resourceCulture);
            }
        }
        
        internal static string Horoscope7945 {
            get {
                return ResourceManager.GetString("Horoscope7945", resourceCulture);
            }
        }
        
        internal static string Horoscope7946 {
            get {
                return ResourceManager.GetString("Horoscope7946", resourceCulture);
            }
        }
        
        internal static string Horoscope7947 {
            get {
                return ResourceManager.GetString("Horoscope7947", resourceCulture);
            }
        }
        
        internal static string Horoscope7948 {
            get {
                return ResourceManager.GetString("Horoscope7948", resourceCulture);
            }
        }
        
        internal static string Horoscope7949 {
            get {
                return ResourceManager.GetString("Horoscope7949", resourceCulture);
            }
        }
        
        internal static string Horoscope795 {
            get {
                return ResourceManager.GetString("Horoscope795", resourceCulture);
            }
        }
        
        internal static string Horoscope7950 {
            get {
                return ResourceManager.GetString("Horoscope7950", resourceCulture);
            }
        }
        
        internal static string Horoscope7951 {
            get {
                return ResourceManager.GetString("Horoscope7951", resourceCulture);
            }
        }
        
        internal static string Horoscope7952 {
            get {
                return ResourceManager.GetString("Horoscope7952", resourceCulture);
            }
        }
        
        internal static string Horoscope7953 {
            get {
                return ResourceManager.GetString("Horoscope7953", resourceCulture);
            }
        }
        
        internal static string Horoscope7954 {
            get {
                return ResourceManager.GetString("Horoscope7954", resourceCulture);
            }
        }
        
        internal static string Horoscope7955 {
            get {
                return ResourceManager.GetString("Horoscope7955", resourceCulture);
            }
        }
        
        internal static string Horoscope7956 {
            get {
                return ResourceManager.GetString("Horoscope7956", resourceCulture);
            }
        }
        
        internal static string Horoscope7957 {
            get {
                return ResourceManager.GetString("Horoscope7957", resourceCulture);
            }
        }
        
        internal static string Horoscope7958 {
            get {
                return ResourceManager.GetString("Horoscope7958", resourceCulture);
            }
        }
        
        internal static string Horoscope7959 {
            get {
                return ResourceManager.GetString("Horoscope7959", resourceCulture);
            }
        }
        
        internal static string Horoscope796 {
            get {
                return ResourceManager.GetString("Horoscope796", resourceCulture);
            }
        }
        
        internal static string Horoscope7960 {
            get {
                return ResourceManager.GetString("Horoscope7960", resourceCulture);
            }
        }
        
        internal static string Horoscope7961 {
            get {
                return ResourceManager.GetString("Horoscope7961", resourceCulture);
            }
        }
        
        internal static string Horoscope7962 {
            get {
                return ResourceManager.GetString("Horoscope7962", resourceCulture);
            }
        }
        
        internal static string Horoscope7963 {
            get {
                return ResourceManager.GetString("Horoscope7963", resourceCulture);
            }
        }
        
        internal static string Horoscope7964 {
            get {
                return ResourceManager.GetString("Horoscope7964", resourceCulture);
            }
        }
        
        internal static string Horoscope7965 {
            get {
                return ResourceManager.GetString("Horoscope7965", resourceCulture);
            }
        }
        
        internal static string Horoscope7966 {
            get {
                return ResourceManager.GetString("Horoscope7966", resourceCulture);
            }
        }
        
        internal static string Horoscope7967 {
            get {
                return ResourceManager.GetString("Horoscope7967", resourceCulture);
            }
        }
        
        internal static string Horoscope7968 {
            get {
                return ResourceManager.GetString("Horoscope7968", resourceCulture);
            }
        }
        
        internal static string Horoscope7969 {
            get {
                return ResourceManager.GetString("Horoscope7969", resourceCulture);
            }
        }
        
        internal static string Horoscope797 {
            get {
                return ResourceManager.GetString("Horoscope797", resourceCulture);
            }
        }
        
        internal static string Horoscope7970 {
            get {
                return ResourceManager.GetString("Horoscope7970", resourceCulture);
            }
        }
        
        internal static string Horoscope7971 {
            get {
                return ResourceManager.GetString("Horoscope7971", resourceCulture);
            }
        }
        
        internal static string Horoscope7972 {
            get {
                return ResourceManager.GetString("Horoscope7972", resourceCulture);
            }
        }
        
        internal static string Horoscope7973 {
            get {
                return ResourceManager.GetString("Horoscope7973", resourceCulture);
            }
        }
        
        internal static string Horoscope7974 {
            get {
                return ResourceManager.GetString("Horoscope7974", resourceCulture);
            }
        }
        
        internal static string Horoscope7975 {
            get {
                return ResourceManager.GetString("Horoscope7975", resourceCulture);
            }
        }
        
        internal static string Horoscope7976 {
            get {
                return ResourceManager.GetString("Horoscope7976", resourceCulture);
            }
        }
        
        internal static string Horoscope7977 {
            get {
                return ResourceManager.GetString("Horoscope7977", resourceCulture);
            }
        }
        
        internal static string Horoscope7978 {
            get {
                return ResourceManager.GetString("Horoscope7978", resourceCulture);
            }
        }
        
        internal static string Horoscope7979 {
            get {
                return ResourceManager.GetString("Horoscope7979", resourceCulture);
            }
        }
        
        internal static string Horoscope798 {
            get {
                return ResourceManager.GetString("Horoscope798", resourceCulture);
            }
        }
        
        internal static string Horoscope7980 {
            get {
                return ResourceManager.GetString("Horoscope7980", resourceCulture);
            }
        }
        
        internal static string Horoscope7981 {
            get {
                return ResourceManager.GetString("Horoscope7981", resourceCulture);
            }
        }
        
        internal static string Horoscope7982 {
            get {
                return ResourceManager.GetString("Horoscope7982", resourceCulture);
            }
        }
        
        internal static string Horoscope7983 {
            get {
                return ResourceManager.GetString("Horoscope7983", resourceCulture);
            }
        }
        
        internal static string Horoscope7984 {
            get {
                return ResourceManager.GetString("Horoscope7984", resourceCulture);
            }
        }
        
        internal static string Horoscope7985 {
            get {
                return ResourceManager.GetString("Horoscope7985", resourceCulture);
            }
        }
        
        internal static string Horoscope7986 {
            get {
                return ResourceManager.GetString("Horoscope7986", resourceCulture);
            }
        }
        
        internal static string Horoscope7987 {
            get {
                return ResourceManager.GetString("Horoscope7987", resourceCulture);
            }
        }
        
        internal static string Horoscope7988 {
            get {
                return ResourceManager.GetString("Horoscope7988", resourceCulture);
            }
        }
        
        internal static string Horoscope7989 {
            get {
                return ResourceManager.GetString("Horoscope7989", resourceCulture);
            }
        }
        
        internal static string Horoscope799 {
            get {
                return ResourceManager.GetString("Horoscope799", resourceCulture);
            }
        }
        
        internal static string Horoscope7990 {
            get {
                return ResourceManager.GetString("Horoscope7990", resourceCulture);
            }
        }
        
        internal static string Horoscope7991 {
            get {
                return ResourceManager.GetString("Horoscope7991", resourceCulture);
            }
        }
        
        internal static string Horoscope7992 {
            get {
                return ResourceManager.GetString("Horoscope7992", resourceCulture);
            }
        }
        
        internal static string Horoscope7993 {
            get {
                return ResourceManager.GetString("Horoscope7993", resourceCulture);
            }
        }
        
        internal static string Horoscope7994 {
            get {
                return ResourceManager.GetString("Horoscope7994", resourceCulture);
            }
        }
        
        internal static string Horoscope7995 {
            get {
                return ResourceManager.GetString("Horoscope7995", resourceCulture);
            }
        }
        
        internal static string Horoscope7996 {
            get {
                return ResourceManager.GetString("Horoscope7996", resourceCulture);
            }
        }
        
        internal static string Horoscope7997 {
            get {
                return ResourceManager.GetString("Horoscope7997", resourceCulture);
            }
        }
        
        internal static string Horoscope7998 {
            get {
                return ResourceManager.GetString("Horoscope7998", resourceCulture);
            }
        }
        
        internal static string Horoscope7999 {
            get {
                return ResourceManager.GetString("Horoscope7999", resourceCulture);
            }
        }
        
        internal static string Horoscope8 {
            get {
                return ResourceManager.GetString("Horoscope8", resourceCulture);
            }
        }
        
        internal static string Horoscope80 {
            get {
                return ResourceManager.GetString("Horoscope80", resourceCulture);
            }
        }
        
        internal static string Horoscope800 {
            get {
                return ResourceManager.GetString("Horoscope800", resourceCulture);
            }
        }
        
        internal static string Horoscope8000 {
            get {
                return ResourceManager.GetString("Horoscope8000", resourceCulture);
            }
        }
        
        internal static string Horoscope8001 {
            get {
                return ResourceManager.GetString("Horoscope8001", resourceCulture);
            }
        }
        
        internal static string Horoscope8002 {
            get {
                return ResourceManager.GetString("Horoscope8002", resourceCulture);
            }
        }
        
        internal static string Horoscope8003 {
            get {
                return ResourceManager.GetString("Horoscope8003", resourceCulture);
            }
        }
        
        internal static string Horoscope8004 {
            get {
                return ResourceManager.GetString("Horoscope8004", resourceCulture);
            }
        }
        
        internal static string Horoscope8005 {
            get {
                return ResourceManager.GetString("Horoscope8005", resourceCulture);
            }
        }
        
        internal static string Horoscope8006 {
            get {
                return ResourceManager.GetString("Horoscope8006", resourceCulture);
            }
        }
        
        internal static string Horoscope8007 {
            get {
                return ResourceManager.GetString("Horoscope8007", resourceCulture);
            }
        }
        
        internal static string Horoscope8008 {
            get {
                return ResourceManager.GetString("Horoscope8008", resourceCulture);
            }
        }
        
        internal static string Horoscope8009 {
            get {
                return ResourceManager.GetString("Horoscope8009", resourceCulture);
            }
        }
        
        internal static string Horoscope801 {
            get {
                return ResourceManager.GetString("Horoscope801", resourceCulture);
            }
        }
        
        internal static string Horoscope8010 {
            get {
                return ResourceManager.GetString("Horoscope8010", resourceCulture);
            }
        }
        
        internal static string Horoscope8011 {
            get {
                return ResourceManager.GetString("Horoscope8011", resourceCulture);
            }
        }
        
        internal static string Horoscope8012 {
            get {
                return ResourceManager.GetString("Horoscope8012", resourceCulture);
            }
        }
        
        internal static string Horoscope8013 {
            get {
                return ResourceManager.GetString("Horoscope8013", resourceCulture);
            }
        }
        
        internal static string Horoscope8014 {
            get {
                return ResourceManager.GetString("Horoscope8014", resourceCulture);
            }
        }
        
        internal static string Horoscope8015 {
            get {
                return ResourceManager.GetString("Horoscope8015", resourceCulture);
            }
        }
        
        internal static string Horoscope8016 {
            get {
                return ResourceManager.GetString("Horoscope8016", resourceCulture);
            }
        }
        
        internal static string Horoscope8017 {
            get {
                return ResourceManager.GetString("Horoscope8017", resourceCulture);
            }
        }
        
        internal static string Horoscope8018 {
            get {
                return ResourceManager.GetString("Horoscope8018", resourceCulture);
            }
        }
        
        internal static string Horoscope8019 {
            get {
                return ResourceManager.GetString("Horoscope8019", resourceCulture);
            }
        }
        
        internal static string Horoscope802 {
            get {
                return ResourceManager.GetString("Horoscope802", resourceCulture);
            }
        }
    }
}
