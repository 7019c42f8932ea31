namespace LorveRia.CommonResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ResourceCulture {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceCulture() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LorveRia.CommonResources.ResourceCulture", typeof(ResourceCulture).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string DisplayName_af_ZA {
            get {
                return ResourceManager.GetString("DisplayName_af-ZA", resourceCulture);
            }
        }

        public static string DisplayName_ar_AE {
            get {
                return ResourceManager.GetString("DisplayName_ar-AE", resourceCulture);
            }
        }

        public static string DisplayName_ar_BH {
            get {
                return ResourceManager.GetString("DisplayName_ar-BH", resourceCulture);
            }
        }

        public static string DisplayName_ar_DZ {
            get {
                return ResourceManager.GetString("DisplayName_ar-DZ", resourceCulture);
            }
        }

        public static string DisplayName_ar_EG {
            get {
                return ResourceManager.GetString("DisplayName_ar-EG", resourceCulture);
            }
        }

        public static string DisplayName_ar_IQ {
            get {
                return ResourceManager.GetString("DisplayName_ar-IQ", resourceCulture);
            }
        }

        public static string DisplayName_ar_JO {
            get {
                return ResourceManager.GetString("DisplayName_ar-JO", resourceCulture);
            }
        }

        public static string DisplayName_ar_KW {
            get {
                return ResourceManager.GetString("DisplayName_ar-KW", resourceCulture);
            }
        }

        public static string DisplayName_ar_LB {
            get {
                return ResourceManager.GetString("DisplayName_ar-LB", resourceCulture);
            }
        }

        public static string DisplayName_ar_LY {
            get {
                return ResourceManager.GetString("DisplayName_ar-LY", resourceCulture);
            }
        }

        public static string DisplayName_ar_MA {
            get {
                return ResourceManager.GetString("DisplayName_ar-MA", resourceCulture);
            }
        }

        public static string DisplayName_ar_OM {
            get {
                return ResourceManager.GetString("DisplayName_ar-OM", resourceCulture);
            }
        }

        public static string DisplayName_ar_QA {
            get {
                return ResourceManager.GetString("DisplayName_ar-QA", resourceCulture);
            }
        }

        public static string DisplayName_ar_SA {
            get {
                return ResourceManager.GetString("DisplayName_ar-SA", resourceCulture);
            }
        }

        public static string DisplayName_ar_SY {
            get {
                return ResourceManager.GetString("DisplayName_ar-SY", resourceCulture);
            }
        }

        public static string DisplayName_ar_TN {
            get {
                return ResourceManager.GetString("DisplayName_ar-TN", resourceCulture);
            }
        }

        public static string DisplayName_ar_YE {
            get {
                return ResourceManager.GetString("DisplayName_ar-YE", resourceCulture);
            }
        }

        public static string DisplayName_be_BY {
            get {
                return ResourceManager.GetString("DisplayName_be-BY", resourceCulture);
            }
        }

        public static string DisplayName_bg_BG {
            get {
                return ResourceManager.GetString("DisplayName_bg-BG", resourceCulture);
            }
        }

        public static string DisplayName_ca_ES {
            get {
                return ResourceManager.GetString("DisplayName_ca-ES", resourceCulture);
            }
        }

        public static string DisplayName_cs_CZ {
            get {
                return ResourceManager.GetString("DisplayName_cs-CZ", resourceCulture);
            }
        }

        public static string DisplayName_Cy_az_AZ {
            get {
                return ResourceManager.GetString("DisplayName_Cy-az-AZ", resourceCulture);
            }
        }

        public static string DisplayName_Cy_sr_SP {
            get {
                return ResourceManager.GetString("DisplayName_Cy-sr-SP", resourceCulture);
            }
        }

        public static string DisplayName_Cy_uz_UZ {
            get {
                return ResourceManager.GetString("DisplayName_Cy-uz-UZ", resourceCulture);
            }
        }

        public static string DisplayName_da_DK {
            get {
                return ResourceManager.GetString("DisplayName_da-DK", resourceCulture);
            }
        }

        public static string DisplayName_de_AT {
            get {
                return ResourceManager.GetString("DisplayName_de-AT", resourceCulture);
            }
        }

        public static string DisplayName_de_CH {
            get {
                return ResourceManager.GetString("DisplayName_de-CH", resourceCulture);
            }
        }

        public static string DisplayName_de_DE {
            get {
                return ResourceManager.GetString("DisplayName_de-DE", resourceCulture);
            }
        }

        public static string DisplayName_de_LI {
            get {
                return ResourceManager.GetString("DisplayName_de-LI", resourceCulture);
            }
        }

        public static string DisplayName_de_LU {
            get {
                return ResourceManager.GetString("DisplayName_de-LU", resourceCulture);
            }
        }

        public static string DisplayName_div_MV {
            get {
                return ResourceManager.GetString("DisplayName_div-MV", resourceCulture);
            }
        }

        public static string DisplayName_el_GR {
            get {
                return ResourceManager.GetString("DisplayName_el-GR", resourceCulture);
            }
        }

        public static string DisplayName_en_AU {
            get {
                return ResourceManager.GetString("DisplayName_en-AU", resourceCulture);
            }
        }

        public static string DisplayName_en_BZ {
            get {
                return ResourceManager.GetString("DisplayName_en-BZ", resourceCulture);
            }
        }

        public static string DisplayName_en_CA {
            get {
                return ResourceManager.GetString("DisplayName_en-CA", resourceCulture);
            }
        }

        public static string DisplayName_en_CB {
            get {
                return ResourceManager.GetString("DisplayName_en-CB", resourceCulture);
            }
        }

        public static string DisplayName_en_GB {
            get {
                return ResourceManager.GetString("DisplayName_en-GB", resourceCulture);
            }
        }

        public static string DisplayName_en_IE {
            get {
                return ResourceManager.GetString("DisplayName_en-IE", resourceCulture);
            }
        }

        public static string DisplayName_en_JM {
            get {
                return ResourceManager.GetString("DisplayName_en-JM", resourceCulture);
            }
        }

        public static string DisplayName_en_NZ {
            get {
                return ResourceManager.GetString("DisplayName_en-NZ", resourceCulture);
            }
        }

        public static string DisplayName_en_PH {
            get {
                return ResourceManager.GetString("DisplayName_en-PH", resourceCulture);
            }
        }

        public static string DisplayName_en_TT {
            get {
                return ResourceManager.GetString("DisplayName_en-TT", resourceCulture);
            }
        }

        public static string DisplayName_en_US {
            get {
                return ResourceManager.GetString("DisplayName_en-US", resourceCulture);
            }
        }

        public static string DisplayName_en_ZA {
            get {
                return ResourceManager.GetString("DisplayName_en-ZA", resourceCulture);
            }
        }

        public static string DisplayName_en_ZW {
            get {
                return ResourceManager.GetString("DisplayName_en-ZW", resourceCulture);
            }
        }

        public static string DisplayName_es_AR {
            get {
                return ResourceManager.GetString("DisplayName_es-AR", resourceCulture);
            }
        }

        public static string DisplayName_es_BO {
            get {
                return ResourceManager.GetString("DisplayName_es-BO", resourceCulture);
            }
        }

        public static string DisplayName_es_CL {
            get {
                return ResourceManager.GetString("DisplayName_es-CL", resourceCulture);
            }
        }

        public static string DisplayName_es_CO {
            get {
                return ResourceManager.GetString("DisplayName_es-CO", resourceCulture);
            }
        }

        public static string DisplayName_es_CR {
            get {
                return ResourceManager.GetString("DisplayName_es-CR", resourceCulture);
            }
        }

        public static string DisplayName_es_DO {
            get {
                return ResourceManager.GetString("DisplayName_es-DO", resourceCulture);
            }
        }

        public static string DisplayName_es_EC {
            get {
                return ResourceManager.GetString("DisplayName_es-EC", resourceCulture);
            }
        }

        public static string DisplayName_es_ES {
            get {
                return ResourceManager.GetString("DisplayName_es-ES", resourceCulture);
            }
        }

        public static string DisplayName_es_GT {
            get {
                return ResourceManager.GetString("DisplayName_es-GT", resourceCulture);
            }
        }

        public static string DisplayName_es_HN {
            get {
                return ResourceManager.GetString("DisplayName_es-HN", resourceCulture);
            }
        }

        public static string DisplayName_es_MX {
            get {
                return ResourceManager.GetString("DisplayName_es-MX", resourceCulture);
            }
        }

        public static string DisplayName_es_NI {
            get {
                return ResourceManager.GetString("DisplayName_es-NI", resourceCulture);
            }
        }

        public static string DisplayName_es_PA {
            get {
                return ResourceManager.GetString("DisplayName_es-PA", resourceCulture);
            }
        }

        public static string DisplayName_es_PE {
            get {
                return ResourceManager.GetString("DisplayName_es-PE", resourceCulture);
            }
        }

        public static string DisplayName_es_PR {
            get {
                return ResourceManager.GetString("DisplayName_es-PR", resourceCulture);
            }
        }

        public static string DisplayName_es_PY {
            get {
                return ResourceManager.GetString("DisplayName_es-PY", resourceCulture);
            }
        }

        public static string DisplayName_es_SV {
            get {
                return ResourceManager.GetString("DisplayName_es-SV", resourceCulture);
            }
        }

        public static string DisplayName_es_UY {
            get {
                return ResourceManager.GetString("DisplayName_es-UY", resourceCulture);
            }
        }

        public static string DisplayName_es_VE {
            get {
                return ResourceManager.GetString("DisplayName_es-VE", resourceCulture);
            }
        }

        public static string DisplayName_et_EE {
            get {
                return ResourceManager.GetString("DisplayName_et-EE", resourceCulture);
            }
        }

        public static string DisplayName_eu_ES {
            get {
                return ResourceManager.GetString("DisplayName_eu-ES", resourceCulture);
            }
        }

        public static string DisplayName_fa_IR {
            get {
                return ResourceManager.GetString("DisplayName_fa-IR", resourceCulture);
            }
        }

        public static string DisplayName_fi_FI {
            get {
                return ResourceManager.GetString("DisplayName_fi-FI", resourceCulture);
            }
        }

        public static string DisplayName_fo_FO {
            get {
                return ResourceManager.GetString("DisplayName_fo-FO", resourceCulture);
            }
        }

        public static string DisplayName_fr_BE {
            get {
                return ResourceManager.GetString("DisplayName_fr-BE", resourceCulture);
            }
        }

        public static string DisplayName_fr_CA {
            get {
                return ResourceManager.GetString("DisplayName_fr-CA", resourceCulture);
            }
        }

        public static string DisplayName_fr_CH {
            get {
                return ResourceManager.GetString("DisplayName_fr-CH", resourceCulture);
            }
        }

        public static string DisplayName_fr_FR {
            get {
                return ResourceManager.GetString("DisplayName_fr-FR", resourceCulture);
            }
        }

        public static string DisplayName_fr_LU {
            get {
                return ResourceManager.GetString("DisplayName_fr-LU", resourceCulture);
            }
        }

        public static string DisplayName_fr_MC {
            get {
                return ResourceManager.GetString("DisplayName_fr-MC", resourceCulture);
            }
        }

        public static string DisplayName_gl_ES {
            get {
                return ResourceManager.GetString("DisplayName_gl-ES", resourceCulture);
            }
        }

        public static string DisplayName_gu_IN {
            get {
                return ResourceManager.GetString("DisplayName_gu-IN", resourceCulture);
            }
        }

        public static string DisplayName_he_IL {
            get {
                return ResourceManager.GetString("DisplayName_he-IL", resourceCulture);
            }
        }

        public static string DisplayName_hi_IN {
            get {
                return ResourceManager.GetString("DisplayName_hi-IN", resourceCulture);
            }
        }

        public static string DisplayName_hr_HR {
            get {
                return ResourceManager.GetString("DisplayName_hr-HR", resourceCulture);
            }
        }

        public static string DisplayName_hu_HU {
            get {
                return ResourceManager.GetString("DisplayName_hu-HU", resourceCulture);
            }
        }

        public static string DisplayName_hy_AM {
            get {
                return ResourceManager.GetString("DisplayName_hy-AM", resourceCulture);
            }
        }

        public static string DisplayName_id_ID {
            get {
                return ResourceManager.GetString("DisplayName_id-ID", resourceCulture);
            }
        }

        public static string DisplayName_is_IS {
            get {
                return ResourceManager.GetString("DisplayName_is-IS", resourceCulture);
            }
        }

        public static string DisplayName_it_CH {
            get {
                return ResourceManager.GetString("DisplayName_it-CH", resourceCulture);
            }
        }

        public static string DisplayName_it_IT {
            get {
                return ResourceManager.GetString("DisplayName_it-IT", resourceCulture);
            }
        }

        public static string DisplayName_ja_JP {
            get {
                return ResourceManager.GetString("DisplayName_ja-JP", resourceCulture);
            }
        }

        public static string DisplayName_ka_GE {
            get {
                return ResourceManager.GetString("DisplayName_ka-GE", resourceCulture);
            }
        }

        public static string DisplayName_kk_KZ {
            get {
                return ResourceManager.GetString("DisplayName_kk-KZ", resourceCulture);
            }
        }

        public static string DisplayName_kn_IN {
            get {
                return ResourceManager.GetString("DisplayName_kn-IN", resourceCulture);
            }
        }

        public static string DisplayName_ko_KR {
            get {
                return ResourceManager.GetString("DisplayName_ko-KR", resourceCulture);
            }
        }

        public static string DisplayName_kok_IN {
            get {
                return ResourceManager.GetString("DisplayName_kok-IN", resourceCulture);
            }
        }

        public static string DisplayName_ky_KZ {
            get {
                return ResourceManager.GetString("DisplayName_ky-KZ", resourceCulture);
            }
        }

        public static string DisplayName_Lt_az_AZ {
            get {
                return ResourceManager.GetString("DisplayName_Lt-az-AZ", resourceCulture);
            }
        }

        public static string DisplayName_lt_LT {
            get {
                return ResourceManager.GetString("DisplayName_lt-LT", resourceCulture);
            }
        }

        public static string DisplayName_Lt_sr_SP {
            get {
                return ResourceManager.GetString("DisplayName_Lt-sr-SP", resourceCulture);
            }
        }

        public static string DisplayName_Lt_uz_UZ {
            get {
                return ResourceManager.GetString("DisplayName_Lt-uz-UZ", resourceCulture);
            }
        }

        public static string DisplayName_lv_LV {
            get {
                return ResourceManager.GetString("DisplayName_lv-LV", resourceCulture);
            }
        }

        public static string DisplayName_mk_MK {
            get {
                return ResourceManager.GetString("DisplayName_mk-MK", resourceCulture);
            }
        }

        public static string DisplayName_mn_MN {
            get {
                return ResourceManager.GetString("DisplayName_mn-MN", resourceCulture);
            }
        }

        public static string DisplayName_mr_IN {
            get {
                return ResourceManager.GetString("DisplayName_mr-IN", resourceCulture);
            }
        }

        public static string DisplayName_ms_BN {
            get {
                return ResourceManager.GetString("DisplayName_ms-BN", resourceCulture);
            }
        }

        public static string DisplayName_ms_MY {
            get {
                return ResourceManager.GetString("DisplayName_ms-MY", resourceCulture);
            }
        }

        public static string DisplayName_nb_NO {
            get {
                return ResourceManager.GetString("DisplayName_nb-NO", resourceCulture);
            }
        }

        public static string DisplayName_nl_BE {
            get {
                return ResourceManager.GetString("DisplayName_nl-BE", resourceCulture);
            }
        }

        public static string DisplayName_nl_NL {
            get {
                return ResourceManager.GetString("DisplayName_nl-NL", resourceCulture);
            }
        }

        public static string DisplayName_nn_NO {
            get {
                return ResourceManager.GetString("DisplayName_nn-NO", resourceCulture);
            }
        }

        public static string DisplayName_pa_IN {
            get {
                return ResourceManager.GetString("DisplayName_pa-IN", resourceCulture);
            }
        }

        public static string DisplayName_pl_PL {
            get {
                return ResourceManager.GetString("DisplayName_pl-PL", resourceCulture);
            }
        }

        public static string DisplayName_pt_BR {
            get {
                return ResourceManager.GetString("DisplayName_pt-BR", resourceCulture);
            }
        }

        public static string DisplayName_pt_PT {
            get {
                return ResourceManager.GetString("DisplayName_pt-PT", resourceCulture);
            }
        }

        public static string DisplayName_ro_RO {
            get {
                return ResourceManager.GetString("DisplayName_ro-RO", resourceCulture);
            }
        }

        public static string DisplayName_ru_RU {
            get {
                return ResourceManager.GetString("DisplayName_ru-RU", resourceCulture);
            }
        }

        public static string DisplayName_sa_IN {
            get {
                return ResourceManager.GetString("DisplayName_sa-IN", resourceCulture);
            }
        }

        public static string DisplayName_sk_SK {
            get {
                return ResourceManager.GetString("DisplayName_sk-SK", resourceCulture);
            }
        }

        public static string DisplayName_sl_SI {
            get {
                return ResourceManager.GetString("DisplayName_sl-SI", resourceCulture);
            }
        }

        public static string DisplayName_sq_AL {
            get {
                return ResourceManager.GetString("DisplayName_sq-AL", resourceCulture);
            }
        }

        public static string DisplayName_sv_FI {
            get {
                return ResourceManager.GetString("DisplayName_sv-FI", resourceCulture);
            }
        }

        public static string DisplayName_sv_SE {
            get {
                return ResourceManager.GetString("DisplayName_sv-SE", resourceCulture);
            }
        }

        public static string DisplayName_sw_KE {
            get {
                return ResourceManager.GetString("DisplayName_sw-KE", resourceCulture);
            }
        }

        public static string DisplayName_syr_SY {
            get {
                return ResourceManager.GetString("DisplayName_syr-SY", resourceCulture);
            }
        }

        public static string DisplayName_ta_IN {
            get {
                return ResourceManager.GetString("DisplayName_ta-IN", resourceCulture);
            }
        }

        public static string DisplayName_te_IN {
            get {
                return ResourceManager.GetString("DisplayName_te-IN", resourceCulture);
            }
        }

        public static string DisplayName_th_TH {
            get {
                return ResourceManager.GetString("DisplayName_th-TH", resourceCulture);
            }
        }

        public static string DisplayName_tr_TR {
            get {
                return ResourceManager.GetString("DisplayName_tr-TR", resourceCulture);
            }
        }

        public static string DisplayName_tt_RU {
            get {
                return ResourceManager.GetString("DisplayName_tt-RU", resourceCulture);
            }
        }

        public static string DisplayName_uk_UA {
            get {
                return ResourceManager.GetString("DisplayName_uk-UA", resourceCulture);
            }
        }

        public static string DisplayName_ur_PK {
            get {
                return ResourceManager.GetString("DisplayName_ur-PK", resourceCulture);
            }
        }

        public static string DisplayName_vi_VN {
            get {
                return ResourceManager.GetString("DisplayName_vi-VN", resourceCulture);
            }
        }

        public static string DisplayName_zh_CHS {
            get {
                return ResourceManager.GetString("DisplayName_zh-CHS", resourceCulture);
            }
        }

        public static string DisplayName_zh_CHT {
            get {
                return ResourceManager.GetString("DisplayName_zh-CHT", resourceCulture);
            }
        }

        public static string DisplayName_zh_CN {
            get {
                return ResourceManager.GetString("DisplayName_zh-CN", resourceCulture);
            }
        }

        public static string DisplayName_zh_HK {
            get {
                return ResourceManager.GetString("DisplayName_zh-HK", resourceCulture);
            }
        }

        public static string DisplayName_zh_MO {
            get {
                return ResourceManager.GetString("DisplayName_zh-MO", resourceCulture);
            }
        }

        public static string DisplayName_zh_SG {
            get {
                return ResourceManager.GetString("DisplayName_zh-SG", resourceCulture);
            }
        }

        public static string DisplayName_zh_TW {
            get {
                return ResourceManager.GetString("DisplayName_zh-TW", resourceCulture);
            }
        }
    }
}
