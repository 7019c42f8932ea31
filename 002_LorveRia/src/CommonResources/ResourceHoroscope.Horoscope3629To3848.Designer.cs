namespace LorveRia.CommonResources {
    internal partial class ResourceHoroscope {
        
        internal static string Horoscope3629 {
            get {
                return ResourceManager.GetString("Horoscope3629", resourceCulture);
            }
        }
        
        internal static string Horoscope363 {
            get {
                return ResourceManager.GetString("Horoscope363", resourceCulture);
            }
        }
        
        internal static string Horoscope3630 {
            get {
                return ResourceManager.GetString("Horoscope3630", resourceCulture);
            }
        }
        
        internal static string Horoscope3631 {
            get {
                return ResourceManager.GetString("Horoscope3631", resourceCulture);
            }
        }
        
        internal static string Horoscope3632 {
            get {
                return ResourceManager.GetString("Horoscope3632", resourceCulture);
            }
        }
        
        internal static string Horoscope3633 {
            get {
                return ResourceManager.GetString("Horoscope3633", resourceCulture);
            }
        }
        
        internal static string Horoscope3634 {
            get {
                return ResourceManager.GetString("Horoscope3634", resourceCulture);
            }
        }
        
        internal static string Horoscope3635 {
            get {
                return ResourceManager.GetString("Horoscope3635", resourceCulture);
            }
        }
        
        internal static string Horoscope3636 {
            get {
                return ResourceManager.GetString("Horoscope3636", resourceCulture);
            }
        }
        
        internal static string Horoscope3637 {
            get {
                return ResourceManager.GetString("Horoscope3637", resourceCulture);
            }
        }
        
        internal static string Horoscope3638 {
            get {
                return ResourceManager.GetString("Horoscope3638", resourceCulture);
            }
        }
        
        internal static string Horoscope3639 {
            get {
                return ResourceManager.GetString("Horoscope3639", resourceCulture);
            }
        }
        
        internal static string Horoscope364 {
            get {
                return ResourceManager.GetString("Horoscope364", resourceCulture);
            }
        }
        
        internal static string Horoscope3640 {
            get {
                return ResourceManager.GetString("Horoscope3640", resourceCulture);
            }
        }
        
        internal static string Horoscope3641 {
            get {
                return ResourceManager.GetString("Horoscope3641", resourceCulture);
            }
        }
        
        internal static string Horoscope3642 {
            get {
                return ResourceManager.GetString("Horoscope3642", resourceCulture);
            }
        }
        
        internal static string Horoscope3643 {
            get {
                return ResourceManager.GetString("Horoscope3643", resourceCulture);
            }
        }
        
        internal static string Horoscope3644 {
            get {
                return ResourceManager.GetString("Horoscope3644", resourceCulture);
            }
        }
        
        internal static string Horoscope3645 {
            get {
                return ResourceManager.GetString("Horoscope3645", resourceCulture);
            }
        }
        
        internal static string Horoscope3646 {
            get {
                return ResourceManager.GetString("Horoscope3646", resourceCulture);
            }
        }
        
        internal static string Horoscope3647 {
            get {
                return ResourceManager.GetString("Horoscope3647", resourceCulture);
            }
        }
        
        internal static string Horoscope3648 {
            get {
                return ResourceManager.GetString("Horoscope3648", resourceCulture);
            }
        }
        
        internal static string Horoscope3649 {
            get {
                return ResourceManager.GetString("Horoscope3649", resourceCulture);
            }
        }
        
        internal static string Horoscope365 {
            get {
                return ResourceManager.GetString("Horoscope365", resourceCulture);
            }
        }
        
        internal static string Horoscope3650 {
            get {
                return ResourceManager.GetString("Horoscope3650", resourceCulture);
            }
        }
        
        internal static string Horoscope3651 {
            get {
                return ResourceManager.GetString("Horoscope3651", resourceCulture);
            }
        }
        
        internal static string Horoscope3652 {
            get {
                return ResourceManager.GetString("Horoscope3652", resourceCulture);
            }
        }
        
        internal static string Horoscope3653 {
            get {
                return ResourceManager.GetString("Horoscope3653", resourceCulture);
            }
        }
        
        internal static string Horoscope3654 {
            get {
                return ResourceManager.GetString("Horoscope3654", resourceCulture);
            }
        }
        
        internal static string Horoscope3655 {
            get {
                return ResourceManager.GetString("Horoscope3655", resourceCulture);
            }
        }
        
        internal static string Horoscope3656 {
            get {
                return ResourceManager.GetString("Horoscope3656", resourceCulture);
            }
        }
        
        internal static string Horoscope3657 {
            get {
                return ResourceManager.GetString("Horoscope3657", resourceCulture);
            }
        }
        
        internal static string Horoscope3658 {
            get {
                return ResourceManager.GetString("Horoscope3658", resourceCulture);
            }
        }
        
        internal static string Horoscope3659 {
            get {
                return ResourceManager.GetString("Horoscope3659", resourceCulture);
            }
        }
        
        internal static string Horoscope366 {
            get {
                return ResourceManager.GetString("Horoscope366", resourceCulture);
            }
        }
        
        internal static string Horoscope3660 {
            get {
                return ResourceManager.GetString("Horoscope3660", resourceCulture);
            }
        }
        
        internal static string Horoscope3661 {
            get {
                return ResourceManager.GetString("Horoscope3661", resourceCulture);
            }
        }
        
        internal static string Horoscope3662 {
            get {
                return ResourceManager.GetString("Horoscope3662", resourceCulture);
            }
        }
        
        internal static string Horoscope3663 {
            get {
                return ResourceManager.GetString("Horoscope3663", resourceCulture);
            }
        }
        
        internal static string Horoscope3664 {
            get {
                return ResourceManager.GetString("Horoscope3664", resourceCulture);
            }
        }
        
        internal static string Horoscope3665 {
            get {
                return ResourceManager.GetString("Horoscope3665", resourceCulture);
            }
        }
        
        internal static string Horoscope3666 {
            get {
                return ResourceManager.GetString("Horoscope3666", resourceCulture);
            }
        }
        
        internal static string Horoscope3667 {
            get {
                return ResourceManager.GetString("Horoscope3667", resourceCulture);
            }
        }
        
        internal static string Horoscope3668 {
            get {
                return ResourceManager.GetString("Horoscope3668", resourceCulture);
            }
        }
        
        internal static string Horoscope3669 {
            get {
                return ResourceManager.GetString("Horoscope3669", resourceCulture);
            }
        }
        
        internal static string Horoscope367 {
            get {
                return ResourceManager.GetString("Horoscope367", resourceCulture);
            }
        }
        
        internal static string Horoscope3670 {
            get {
                return ResourceManager.GetString("Horoscope3670", resourceCulture);
            }
        }
        
        internal static string Horoscope3671 {
            get {
                return ResourceManager.GetString("Horoscope3671", resourceCulture);
            }
        }
        
        internal static string Horoscope3672 {
            get {
                return ResourceManager.GetString("Horoscope3672", resourceCulture);
            }
        }
        
        internal static string Horoscope3673 {
            get {
                return ResourceManager.GetString("Horoscope3673", resourceCulture);
            }
        }
        
        internal static string Horoscope3674 {
            get {
                return ResourceManager.GetString("Horoscope3674", resourceCulture);
            }
        }
        
        internal static string Horoscope3675 {
            get {
                return ResourceManager.GetString("Horoscope3675", resourceCulture);
            }
        }
        
        internal static string Horoscope3676 {
            get {
                return ResourceManager.GetString("Horoscope3676", resourceCulture);
            }
        }
        
        internal static string Horoscope3677 {
            get {
                return ResourceManager.GetString("Horoscope3677", resourceCulture);
            }
        }
        
        internal static string Horoscope3678 {
            get {
                return ResourceManager.GetString("Horoscope3678", resourceCulture);
            }
        }
        
        internal static string Horoscope3679 {
            get {
                return ResourceManager.GetString("Horoscope3679", resourceCulture);
            }
        }
        
        internal static string Horoscope368 {
            get {
                return ResourceManager.GetString("Horoscope368", resourceCulture);
            }
        }
        
        internal static string Horoscope3680 {
            get {
                return ResourceManager.GetString("Horoscope3680", resourceCulture);
            }
        }
        
        internal static string Horoscope3681 {
            get {
                return ResourceManager.GetString("Horoscope3681", resourceCulture);
            }
        }
        
        internal static string Horoscope3682 {
            get {
                return ResourceManager.GetString("Horoscope3682", resourceCulture);
            }
        }
        
        internal static string Horoscope3683 {
            get {
                return ResourceManager.GetString("Horoscope3683", resourceCulture);
            }
        }
        
        internal static string Horoscope3684 {
            get {
                return ResourceManager.GetString("Horoscope3684", resourceCulture);
            }
        }
        
        internal static string Horoscope3685 {
            get {
                return ResourceManager.GetString("Horoscope3685", resourceCulture);
            }
        }
        
        internal static string Horoscope3686 {
            get {
                return ResourceManager.GetString("Horoscope3686", resourceCulture);
            }
        }
        
        internal static string Horoscope3687 {
            get {
                return ResourceManager.GetString("Horoscope3687", resourceCulture);
            }
        }
        
        internal static string Horoscope3688 {
            get {
                return ResourceManager.GetString("Horoscope3688", resourceCulture);
            }
        }
        
        internal static string Horoscope3689 {
            get {
                return ResourceManager.GetString("Horoscope3689", resourceCulture);
            }
        }
        
        internal static string Horoscope369 {
            get {
                return ResourceManager.GetString("Horoscope369", resourceCulture);
            }
        }
        
        internal static string Horoscope3690 {
            get {
                return ResourceManager.GetString("Horoscope3690", resourceCulture);
            }
        }
        
        internal static string Horoscope3691 {
            get {
                return ResourceManager.GetString("Horoscope3691", resourceCulture);
            }
        }
        
        internal static string Horoscope3692 {
            get {
                return ResourceManager.GetString("Horoscope3692", resourceCulture);
            }
        }
        
        internal static string Horoscope3693 {
            get {
                return ResourceManager.GetString("Horoscope3693", resourceCulture);
            }
        }
        
        internal static string Horoscope3694 {
            get {
                return ResourceManager.GetString("Horoscope3694", resourceCulture);
            }
        }
        
        internal static string Horoscope3695 {
            get {
                return ResourceManager.GetString("Horoscope3695", resourceCulture);
            }
        }
        
        internal static string Horoscope3696 {
            get {
                return ResourceManager.GetString("Horoscope3696", resourceCulture);
            }
        }
        
        internal static string Horoscope3697 {
            get {
                return ResourceManager.GetString("Horoscope3697", resourceCulture);
            }
        }
        
        internal static string Horoscope3698 {
            get {
                return ResourceManager.GetString("Horoscope3698", resourceCulture);
            }
        }
        
        internal static string Horoscope3699 {
            get {
                return ResourceManager.GetString("Horoscope3699", resourceCulture);
            }
        }
        
        internal static string Horoscope37 {
            get {
                return ResourceManager.GetString("Horoscope37", resourceCulture);
            }
        }
        
        internal static string Horoscope370 {
            get {
                return ResourceManager.GetString("Horoscope370", resourceCulture);
            }
        }
        
        internal static string Horoscope3700 {
            get {
                return ResourceManager.GetString("Horoscope3700", resourceCulture);
            }
        }
        
        internal static string Horoscope3701 {
            get {
                return ResourceManager.GetString("Horoscope3701", resourceCulture);
            }
        }
        
        internal static string Horoscope3702 {
            get {
                return ResourceManager.GetString("Horoscope3702", resourceCulture);
            }
        }
        
        internal static string Horoscope3703 {
            get {
                return ResourceManager.GetString("Horoscope3703", resourceCulture);
            }
        }
        
        internal static string Horoscope3704 {
            get {
                return ResourceManager.GetString("Horoscope3704", resourceCulture);
            }
        }
        
        internal static string Horoscope3705 {
            get {
                return ResourceManager.GetString("Horoscope3705", resourceCulture);
            }
        }
        
        internal static string Horoscope3706 {
            get {
                return ResourceManager.GetString("Horoscope3706", resourceCulture);
            }
        }
        
        internal static string Horoscope3707 {
            get {
                return ResourceManager.GetString("Horoscope3707", resourceCulture);
            }
        }
        
        internal static string Horoscope3708 {
            get {
                return ResourceManager.GetString("Horoscope3708", resourceCulture);
            }
        }
        
        internal static string Horoscope3709 {
            get {
                return ResourceManager.GetString("Horoscope3709", resourceCulture);
            }
        }
        
        internal static string Horoscope371 {
            get {
                return ResourceManager.GetString("Horoscope371", resourceCulture);
            }
        }
        
        internal static string Horoscope3710 {
            get {
                return ResourceManager.GetString("Horoscope3710", resourceCulture);
            }
        }
        
        internal static string Horoscope3711 {
            get {
                return ResourceManager.GetString("Horoscope3711", resourceCulture);
            }
        }
        
        internal static string Horoscope3712 {
            get {
                return ResourceManager.GetString("Horoscope3712", resourceCulture);
            }
        }
        
        internal static string Horoscope3713 {
            get {
                return ResourceManager.GetString("Horoscope3713", resourceCulture);
            }
        }
        
        internal static string Horoscope3714 {
            get {
                return ResourceManager.GetString("Horoscope3714", resourceCulture);
            }
        }
        
        internal static string Horoscope3715 {
            get {
                return ResourceManager.GetString("Horoscope3715", resourceCulture);
            }
        }
        
        internal static string Horoscope3716 {
            get {
                return ResourceManager.GetString("Horoscope3716", resourceCulture);
            }
        }
        
        internal static string Horoscope3717 {
            get {
                return ResourceManager.GetString("Horoscope3717", resourceCulture);
            }
        }
        
        internal static string Horoscope3718 {
            get {
                return ResourceManager.GetString("Horoscope3718", resourceCulture);
            }
        }
        
        internal static string Horoscope3719 {
            get {
                return ResourceManager.GetString("Horoscope3719", resourceCulture);
            }
        }
        
        internal static string Horoscope372 {
            get {
                return ResourceManager.GetString("Horoscope372", resourceCulture);
            }
        }
        
        internal static string Horoscope3720 {
            get {
                return ResourceManager.GetString("Horoscope3720", resourceCulture);
            }
        }
        
        internal static string Horoscope3721 {
            get {
                return ResourceManager.GetString("Horoscope3721", resourceCulture);
            }
        }
        
        internal static string Horoscope3722 {
            get {
                return ResourceManager.GetString("Horoscope3722", resourceCulture);
            }
        }
        
        internal static string Horoscope3723 {
            get {
                return ResourceManager.GetString("Horoscope3723", resourceCulture);
            }
        }
        
        internal static string Horoscope3724 {
            get {
                return ResourceManager.GetString("Horoscope3724", resourceCulture);
            }
        }
        
        internal static string Horoscope3725 {
            get {
                return ResourceManager.GetString("Horoscope3725", resourceCulture);
            }
        }
        
        internal static string Horoscope3726 {
            get {
                return ResourceManager.GetString("Horoscope3726", resourceCulture);
            }
        }
        
        internal static string Horoscope3727 {
            get {
                return ResourceManager.GetString("Horoscope3727", resourceCulture);
            }
        }
        
        internal static string Horoscope3728 {
            get {
                return ResourceManager.GetString("Horoscope3728", resourceCulture);
            }
        }
        
        internal static string Horoscope3729 {
            get {
                return ResourceManager.GetString("Horoscope3729", resourceCulture);
            }
        }
        
        internal static string Horoscope373 {
            get {
                return ResourceManager.GetString("Horoscope373", resourceCulture);
            }
        }
        
        internal static string Horoscope3730 {
            get {
                return ResourceManager.GetString("Horoscope3730", resourceCulture);
            }
        }
        
        internal static string Horoscope3731 {
            get {
                return ResourceManager.GetString("Horoscope3731", resourceCulture);
            }
        }
        
        internal static string Horoscope3732 {
            get {
                return ResourceManager.GetString("Horoscope3732", resourceCulture);
            }
        }
        
        internal static string Horoscope3733 {
            get {
                return ResourceManager.GetString("Horoscope3733", resourceCulture);
            }
        }
        
        internal static string Horoscope3734 {
            get {
                return ResourceManager.GetString("Horoscope3734", resourceCulture);
            }
        }
        
        internal static string Horoscope3735 {
            get {
                return ResourceManager.GetString("Horoscope3735", resourceCulture);
            }
        }
        
        internal static string Horoscope3736 {
            get {
                return ResourceManager.GetString("Horoscope3736", resourceCulture);
            }
        }
        
        internal static string Horoscope3737 {
            get {
                return ResourceManager.GetString("Horoscope3737", resourceCulture);
            }
        }
        
        internal static string Horoscope3738 {
            get {
                return ResourceManager.GetString("Horoscope3738", resourceCulture);
            }
        }
        
        internal static string Horoscope3739 {
            get {
                return ResourceManager.GetString("Horoscope3739", resourceCulture);
            }
        }
        
        internal static string Horoscope374 {
            get {
                return ResourceManager.GetString("Horoscope374", resourceCulture);
            }
        }
        
        internal static string Horoscope3740 {
            get {
                return ResourceManager.GetString("Horoscope3740", resourceCulture);
            }
        }
        
        internal static string Horoscope3741 {
            get {
                return ResourceManager.GetString("Horoscope3741", resourceCulture);
            }
        }
        
        internal static string Horoscope3742 {
            get {
                return ResourceManager.GetString("Horoscope3742", resourceCulture);
            }
        }
        
        internal static string Horoscope3743 {
            get {
                return ResourceManager.GetString("Horoscope3743", resourceCulture);
            }
        }
        
        internal static string Horoscope3744 {
            get {
                return ResourceManager.GetString("Horoscope3744", resourceCulture);
            }
        }
        
        internal static string Horoscope3745 {
            get {
                return ResourceManager.GetString("Horoscope3745", resourceCulture);
            }
        }
        
        internal static string Horoscope3746 {
            get {
                return ResourceManager.GetString("Horoscope3746", resourceCulture);
            }
        }
        
        internal static string Horoscope3747 {
            get {
                return ResourceManager.GetString("Horoscope3747", resourceCulture);
            }
        }
        
        internal static string Horoscope3748 {
            get {
                return ResourceManager.GetString("Horoscope3748", resourceCulture);
            }
        }
        
        internal static string Horoscope3749 {
            get {
                return ResourceManager.GetString("Horoscope3749", resourceCulture);
            }
        }
        
        internal static string Horoscope375 {
            get {
                return ResourceManager.GetString("Horoscope375", resourceCulture);
            }
        }
        
        internal static string Horoscope3750 {
            get {
                return ResourceManager.GetString("Horoscope3750", resourceCulture);
            }
        }
        
        internal static string Horoscope3751 {
            get {
                return ResourceManager.GetString("Horoscope3751", resourceCulture);
            }
        }
        
        internal static string Horoscope3752 {
            get {
                return ResourceManager.GetString("Horoscope3752", resourceCulture);
            }
        }
        
        internal static string Horoscope3753 {
            get {
                return ResourceManager.GetString("Horoscope3753", resourceCulture);
            }
        }
        
        internal static string Horoscope3754 {
            get {
                return ResourceManager.GetString("Horoscope3754", resourceCulture);
            }
        }
        
        internal static string Horoscope3755 {
            get {
                return ResourceManager.GetString("Horoscope3755", resourceCulture);
            }
        }
        
        internal static string Horoscope3756 {
            get {
                return ResourceManager.GetString("Horoscope3756", resourceCulture);
            }
        }
        
        internal static string Horoscope3757 {
            get {
                return ResourceManager.GetString("Horoscope3757", resourceCulture);
            }
        }
        
        internal static string Horoscope3758 {
            get {
                return ResourceManager.GetString("Horoscope3758", resourceCulture);
            }
        }
        
        internal static string Horoscope3759 {
            get {
                return ResourceManager.GetString("Horoscope3759", resourceCulture);
            }
        }
        
        internal static string Horoscope376 {
            get {
                return ResourceManager.GetString("Horoscope376", resourceCulture);
            }
        }
        
        internal static string Horoscope3760 {
            get {
                return ResourceManager.GetString("Horoscope3760", resourceCulture);
            }
        }
        
        internal static string Horoscope3761 {
            get {
                return ResourceManager.GetString("Horoscope3761", resourceCulture);
            }
        }
        
        internal static string Horoscope3762 {
            get {
                return ResourceManager.GetString("Horoscope3762", resourceCulture);
            }
        }
        
        internal static string Horoscope3763 {
            get {
                return ResourceManager.GetString("Horoscope3763", resourceCulture);
            }
        }
        
        internal static string Horoscope3764 {
            get {
                return ResourceManager.GetString("Horoscope3764", resourceCulture);
            }
        }
        
        internal static string Horoscope3765 {
            get {
                return ResourceManager.GetString("Horoscope3765", resourceCulture);
            }
        }
        
        internal static string Horoscope3766 {
            get {
                return ResourceManager.GetString("Horoscope3766", resourceCulture);
            }
        }
        
        internal static string Horoscope3767 {
            get {
                return ResourceManager.GetString("Horoscope3767", resourceCulture);
            }
        }
        
        internal static string Horoscope3768 {
            get {
                return ResourceManager.GetString("Horoscope3768", resourceCulture);
            }
        }
        
        internal static string Horoscope3769 {
            get {
                return ResourceManager.GetString("Horoscope3769", resourceCulture);
            }
        }
        
        internal static string Horoscope377 {
            get {
                return ResourceManager.GetString("Horoscope377", resourceCulture);
            }
        }
        
        internal static string Horoscope3770 {
            get {
                return ResourceManager.GetString("Horoscope3770", resourceCulture);
            }
        }
        
        internal static string Horoscope3771 {
            get {
                return ResourceManager.GetString("Horoscope3771", resourceCulture);
            }
        }
        
        internal static string Horoscope3772 {
            get {
                return ResourceManager.GetString("Horoscope3772", resourceCulture);
            }
        }
        
        internal static string Horoscope3773 {
            get {
                return ResourceManager.GetString("Horoscope3773", resourceCulture);
            }
        }
        
        internal static string Horoscope3774 {
            get {
                return ResourceManager.GetString("Horoscope3774", resourceCulture);
            }
        }
        
        internal static string Horoscope3775 {
            get {
                return ResourceManager.GetString("Horoscope3775", resourceCulture);
            }
        }
        
        internal static string Horoscope3776 {
            get {
                return ResourceManager.GetString("Horoscope3776", resourceCulture);
            }
        }
        
        internal static string Horoscope3777 {
            get {
                return ResourceManager.GetString("Horoscope3777", resourceCulture);
            }
        }
        
        internal static string Horoscope3778 {
            get {
                return ResourceManager.GetString("Horoscope3778", resourceCulture);
            }
        }
        
        internal static string Horoscope3779 {
            get {
                return ResourceManager.GetString("Horoscope3779", resourceCulture);
            }
        }
        
        internal static string Horoscope378 {
            get {
                return ResourceManager.GetString("Horoscope378", resourceCulture);
            }
        }
        
        internal static string Horoscope3780 {
            get {
                return ResourceManager.GetString("Horoscope3780", resourceCulture);
            }
        }
        
        internal static string Horoscope3781 {
            get {
                return ResourceManager.GetString("Horoscope3781", resourceCulture);
            }
        }
        
        internal static string Horoscope3782 {
            get {
                return ResourceManager.GetString("Horoscope3782", resourceCulture);
            }
        }
        
        internal static string Horoscope3783 {
            get {
                return ResourceManager.GetString("Horoscope3783", resourceCulture);
            }
        }
        
        internal static string Horoscope3784 {
            get {
                return ResourceManager.GetString("Horoscope3784", resourceCulture);
            }
        }
        
        internal static string Horoscope3785 {
            get {
                return ResourceManager.GetString("Horoscope3785", resourceCulture);
            }
        }
        
        internal static string Horoscope3786 {
            get {
                return ResourceManager.GetString("Horoscope3786", resourceCulture);
            }
        }
        
        internal static string Horoscope3787 {
            get {
                return ResourceManager.GetString("Horoscope3787", resourceCulture);
            }
        }
        
        internal static string Horoscope3788 {
            get {
                return ResourceManager.GetString("Horoscope3788", resourceCulture);
            }
        }
        
        internal static string Horoscope3789 {
            get {
                return ResourceManager.GetString("Horoscope3789", resourceCulture);
            }
        }
        
        internal static string Horoscope379 {
            get {
                return ResourceManager.GetString("Horoscope379", resourceCulture);
            }
        }
        
        internal static string Horoscope3790 {
            get {
                return ResourceManager.GetString("Horoscope3790", resourceCulture);
            }
        }
        
        internal static string Horoscope3791 {
            get {
                return ResourceManager.GetString("Horoscope3791", resourceCulture);
            }
        }
        
        internal static string Horoscope3792 {
            get {
                return ResourceManager.GetString("Horoscope3792", resourceCulture);
            }
        }
        
        internal static string Horoscope3793 {
            get {
                return ResourceManager.GetString("Horoscope3793", resourceCulture);
            }
        }
        
        internal static string Horoscope3794 {
            get {
                return ResourceManager.GetString("Horoscope3794", resourceCulture);
            }
        }
        
        internal static string Horoscope3795 {
            get {
                return ResourceManager.GetString("Horoscope3795", resourceCulture);
            }
        }
        
        internal static string Horoscope3796 {
            get {
                return ResourceManager.GetString("Horoscope3796", resourceCulture);
            }
        }
        
        internal static string Horoscope3797 {
            get {
                return ResourceManager.GetString("Horoscope3797", resourceCulture);
            }
        }
        
        internal static string Horoscope3798 {
            get {
                return ResourceManager.GetString("Horoscope3798", resourceCulture);
            }
        }
        
        internal static string Horoscope3799 {
            get {
                return ResourceManager.GetString("Horoscope3799", resourceCulture);
            }
        }
        
        internal static string Horoscope38 {
            get {
                return ResourceManager.GetString("Horoscope38", resourceCulture);
            }
        }
        
        internal static string Horoscope380 {
            get {
                return ResourceManager.GetString("Horoscope380", resourceCulture);
            }
        }
        
        internal static string Horoscope3800 {
            get {
                return ResourceManager.GetString("Horoscope3800", resourceCulture);
            }
        }
        
        internal static string Horoscope3801 {
            get {
                return ResourceManager.GetString("Horoscope3801", resourceCulture);
            }
        }
        
        internal static string Horoscope3802 {
            get {
                return ResourceManager.GetString("Horoscope3802", resourceCulture);
            }
        }
        
        internal static string Horoscope3803 {
            get {
                return ResourceManager.GetString("Horoscope3803", resourceCulture);
            }
        }
        
        internal static string Horoscope3804 {
            get {
                return ResourceManager.GetString("Horoscope3804", resourceCulture);
            }
        }
        
        internal static string Horoscope3805 {
            get {
                return ResourceManager.GetString("Horoscope3805", resourceCulture);
            }
        }
        
        internal static string Horoscope3806 {
            get {
                return ResourceManager.GetString("Horoscope3806", resourceCulture);
            }
        }
        
        internal static string Horoscope3807 {
            get {
                return ResourceManager.GetString("Horoscope3807", resourceCulture);
            }
        }
        
        internal static string Horoscope3808 {
            get {
                return ResourceManager.GetString("Horoscope3808", resourceCulture);
            }
        }
        
        internal static string Horoscope3809 {
            get {
                return ResourceManager.GetString("Horoscope3809", resourceCulture);
            }
        }
        
        internal static string Horoscope381 {
            get {
                return ResourceManager.GetString("Horoscope381", resourceCulture);
            }
        }
        
        internal static string Horoscope3810 {
            get {
                return ResourceManager.GetString("Horoscope3810", resourceCulture);
            }
        }
        
        internal static string Horoscope3811 {
            get {
                return ResourceManager.GetString("Horoscope3811", resourceCulture);
            }
        }
        
        internal static string Horoscope3812 {
            get {
                return ResourceManager.GetString("Horoscope3812", resourceCulture);
            }
        }
        
        internal static string Horoscope3813 {
            get {
                return ResourceManager.GetString("Horoscope3813", resourceCulture);
            }
        }
        
        internal static string Horoscope3814 {
            get {
                return ResourceManager.GetString("Horoscope3814", resourceCulture);
            }
        }
        
        internal static string Horoscope3815 {
            get {
                return ResourceManager.GetString("Horoscope3815", resourceCulture);
            }
        }
        
        internal static string Horoscope3816 {
            get {
                return ResourceManager.GetString("Horoscope3816", resourceCulture);
            }
        }
        
        internal static string Horoscope3817 {
            get {
                return ResourceManager.GetString("Horoscope3817", resourceCulture);
            }
        }
        
        internal static string Horoscope3818 {
            get {
                return ResourceManager.GetString("Horoscope3818", resourceCulture);
            }
        }
        
        internal static string Horoscope3819 {
            get {
                return ResourceManager.GetString("Horoscope3819", resourceCulture);
            }
        }
        
        internal static string Horoscope382 {
            get {
                return ResourceManager.GetString("Horoscope382", resourceCulture);
            }
        }
        
        internal static string Horoscope3820 {
            get {
                return ResourceManager.GetString("Horoscope3820", resourceCulture);
            }
        }
        
        internal static string Horoscope3821 {
            get {
                return ResourceManager.GetString("Horoscope3821", resourceCulture);
            }
        }
        
        internal static string Horoscope3822 {
            get {
                return ResourceManager.GetString("Horoscope3822", resourceCulture);
            }
        }
        
        internal static string Horoscope3823 {
            get {
                return ResourceManager.GetString("Horoscope3823", resourceCulture);
            }
        }
        
        internal static string Horoscope3824 {
            get {
                return ResourceManager.GetString("Horoscope3824", resourceCulture);
            }
        }
        
        internal static string Horoscope3825 {
            get {
                return ResourceManager.GetString("Horoscope3825", resourceCulture);
            }
        }
        
        internal static string Horoscope3826 {
            get {
                return ResourceManager.GetString("Horoscope3826", resourceCulture);
            }
        }
        
        internal static string Horoscope3827 {
            get {
                return ResourceManager.GetString("Horoscope3827", resourceCulture);
            }
        }
        
        internal static string Horoscope3828 {
            get {
                return ResourceManager.GetString("Horoscope3828", resourceCulture);
            }
        }
        
        internal static string Horoscope3829 {
            get {
                return ResourceManager.GetString("Horoscope3829", resourceCulture);
            }
        }
        
        internal static string Horoscope383 {
            get {
                return ResourceManager.GetString("Horoscope383", resourceCulture);
            }
        }
        
        internal static string Horoscope3830 {
            get {
                return ResourceManager.GetString("Horoscope3830", resourceCulture);
            }
        }
        
        internal static string Horoscope3831 {
            get {
                return ResourceManager.GetString("Horoscope3831", resourceCulture);
            }
        }
        
        internal static string Horoscope3832 {
            get {
                return ResourceManager.GetString("Horoscope3832", resourceCulture);
            }
        }
        
        internal static string Horoscope3833 {
            get {
                return ResourceManager.GetString("Horoscope3833", resourceCulture);
            }
        }
        
        internal static string Horoscope3834 {
            get {
                return ResourceManager.GetString("Horoscope3834", resourceCulture);
            }
        }
        
        internal static string Horoscope3835 {
            get {
                return ResourceManager.GetString("Horoscope3835", resourceCulture);
            }
        }
        
        internal static string Horoscope3836 {
            get {
                return ResourceManager.GetString("Horoscope3836", resourceCulture);
            }
        }
        
        internal static string Horoscope3837 {
            get {
                return ResourceManager.GetString("Horoscope3837", resourceCulture);
            }
        }
        
        internal static string Horoscope3838 {
            get {
                return ResourceManager.GetString("Horoscope3838", resourceCulture);
            }
        }
        
        internal static string Horoscope3839 {
            get {
                return ResourceManager.GetString("Horoscope3839", resourceCulture);
            }
        }
        
        internal static string Horoscope384 {
            get {
                return ResourceManager.GetString("Horoscope384", resourceCulture);
            }
        }
        
        internal static string Horoscope3840 {
            get {
                return ResourceManager.GetString("Horoscope3840", resourceCulture);
            }
        }
        
        internal static string Horoscope3841 {
            get {
                return ResourceManager.GetString("Horoscope3841", resourceCulture);
            }
        }
        
        internal static string Horoscope3842 {
            get {
                return ResourceManager.GetString("Horoscope3842", resourceCulture);
            }
        }
        
        internal static string Horoscope3843 {
            get {
                return ResourceManager.GetString("Horoscope3843", resourceCulture);
            }
        }
        
        internal static string Horoscope3844 {
            get {
                return ResourceManager.GetString("Horoscope3844", resourceCulture);
            }
        }
        
        internal static string Horoscope3845 {
            get {
                return ResourceManager.GetString("Horoscope3845", resourceCulture);
            }
        }
        
        internal static string Horoscope3846 {
            get {
                return ResourceManager.GetString("Horoscope3846", resourceCulture);
            }
        }
        
        internal static string Horoscope3847 {
            get {
                return ResourceManager.GetString("Horoscope3847", resourceCulture);
            }
        }
        
        internal static string Horoscope3848 {
            get {
                return ResourceManager.GetString("Horoscope3848", resourceCulture);
            }
        }
    }
}
