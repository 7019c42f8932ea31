namespace LorveRia.CommonResources {
    internal partial class ResourceHoroscope {
        
        internal static string Horoscope8020 {
            get {
                return ResourceManager.GetString("Horoscope8020", resourceCulture);
            }
        }
        
        internal static string Horoscope8021 {
            get {
                return ResourceManager.GetString("Horoscope8021", resourceCulture);
            }
        }
        
        internal static string Horoscope8022 {
            get {
                return ResourceManager.GetString("Horoscope8022", resourceCulture);
            }
        }
        
        internal static string Horoscope8023 {
            get {
                return ResourceManager.GetString("Horoscope8023", resourceCulture);
            }
        }
        
        internal static string Horoscope8024 {
            get {
                return ResourceManager.GetString("Horoscope8024", resourceCulture);
            }
        }
        
        internal static string Horoscope8025 {
            get {
                return ResourceManager.GetString("Horoscope8025", resourceCulture);
            }
        }
        
        internal static string Horoscope8026 {
            get {
                return ResourceManager.GetString("Horoscope8026", resourceCulture);
            }
        }
        
        internal static string Horoscope8027 {
            get {
                return ResourceManager.GetString("Horoscope8027", resourceCulture);
            }
        }
        
        internal static string Horoscope8028 {
            get {
                return ResourceManager.GetString("Horoscope8028", resourceCulture);
            }
        }
        
        internal static string Horoscope8029 {
            get {
                return ResourceManager.GetString("Horoscope8029", resourceCulture);
            }
        }
        
        internal static string Horoscope803 {
            get {
                return ResourceManager.GetString("Horoscope803", resourceCulture);
            }
        }
        
        internal static string Horoscope8030 {
            get {
                return ResourceManager.GetString("Horoscope8030", resourceCulture);
            }
        }
        
        internal static string Horoscope8031 {
            get {
                return ResourceManager.GetString("Horoscope8031", resourceCulture);
            }
        }
        
        internal static string Horoscope8032 {
            get {
                return ResourceManager.GetString("Horoscope8032", resourceCulture);
            }
        }
        
        internal static string Horoscope8033 {
            get {
                return ResourceManager.GetString("Horoscope8033", resourceCulture);
            }
        }
        
        internal static string Horoscope8034 {
            get {
                return ResourceManager.GetString("Horoscope8034", resourceCulture);
            }
        }
        
        internal static string Horoscope8035 {
            get {
                return ResourceManager.GetString("Horoscope8035", resourceCulture);
            }
        }
        
        internal static string Horoscope8036 {
            get {
                return ResourceManager.GetString("Horoscope8036", resourceCulture);
            }
        }
        
        internal static string Horoscope8037 {
            get {
                return ResourceManager.GetString("Horoscope8037", resourceCulture);
            }
        }
        
        internal static string Horoscope8038 {
            get {
                return ResourceManager.GetString("Horoscope8038", resourceCulture);
            }
        }
        
        internal static string Horoscope8039 {
            get {
                return ResourceManager.GetString("Horoscope8039", resourceCulture);
            }
        }
        
        internal static string Horoscope804 {
            get {
                return ResourceManager.GetString("Horoscope804", resourceCulture);
            }
        }
        
        internal static string Horoscope8040 {
            get {
                return ResourceManager.GetString("Horoscope8040", resourceCulture);
            }
        }
        
        internal static string Horoscope8041 {
            get {
                return ResourceManager.GetString("Horoscope8041", resourceCulture);
            }
        }
        
        internal static string Horoscope8042 {
            get {
                return ResourceManager.GetString("Horoscope8042", resourceCulture);
            }
        }
        
        internal static string Horoscope8043 {
            get {
                return ResourceManager.GetString("Horoscope8043", resourceCulture);
            }
        }
        
        internal static string Horoscope8044 {
            get {
                return ResourceManager.GetString("Horoscope8044", resourceCulture);
            }
        }
        
        internal static string Horoscope8045 {
            get {
                return ResourceManager.GetString("Horoscope8045", resourceCulture);
            }
        }
        
        internal static string Horoscope8046 {
            get {
                return ResourceManager.GetString("Horoscope8046", resourceCulture);
            }
        }
        
        internal static string Horoscope8047 {
            get {
                return ResourceManager.GetString("Horoscope8047", resourceCulture);
            }
        }
        
        internal static string Horoscope8048 {
            get {
                return ResourceManager.GetString("Horoscope8048", resourceCulture);
            }
        }
        
        internal static string Horoscope8049 {
            get {
                return ResourceManager.GetString("Horoscope8049", resourceCulture);
            }
        }
        
        internal static string Horoscope805 {
            get {
                return ResourceManager.GetString("Horoscope805", resourceCulture);
            }
        }
        
        internal static string Horoscope8050 {
            get {
                return ResourceManager.GetString("Horoscope8050", resourceCulture);
            }
        }
        
        internal static string Horoscope8051 {
            get {
                return ResourceManager.GetString("Horoscope8051", resourceCulture);
            }
        }
        
        internal static string Horoscope8052 {
            get {
                return ResourceManager.GetString("Horoscope8052", resourceCulture);
            }
        }
        
        internal static string Horoscope8053 {
            get {
                return ResourceManager.GetString("Horoscope8053", resourceCulture);
            }
        }
        
        internal static string Horoscope8054 {
            get {
                return ResourceManager.GetString("Horoscope8054", resourceCulture);
            }
        }
        
        internal static string Horoscope8055 {
            get {
                return ResourceManager.GetString("Horoscope8055", resourceCulture);
            }
        }
        
        internal static string Horoscope8056 {
            get {
                return ResourceManager.GetString("Horoscope8056", resourceCulture);
            }
        }
        
        internal static string Horoscope8057 {
            get {
                return ResourceManager.GetString("Horoscope8057", resourceCulture);
            }
        }
        
        internal static string Horoscope8058 {
            get {
                return ResourceManager.GetString("Horoscope8058", resourceCulture);
            }
        }
        
        internal static string Horoscope8059 {
            get {
                return ResourceManager.GetString("Horoscope8059", resourceCulture);
            }
        }
        
        internal static string Horoscope806 {
            get {
                return ResourceManager.GetString("Horoscope806", resourceCulture);
            }
        }
        
        internal static string Horoscope8060 {
            get {
                return ResourceManager.GetString("Horoscope8060", resourceCulture);
            }
        }
        
        internal static string Horoscope8061 {
            get {
                return ResourceManager.GetString("Horoscope8061", resourceCulture);
            }
        }
        
        internal static string Horoscope8062 {
            get {
                return ResourceManager.GetString("Horoscope8062", resourceCulture);
            }
        }
        
        internal static string Horoscope8063 {
            get {
                return ResourceManager.GetString("Horoscope8063", resourceCulture);
            }
        }
        
        internal static string Horoscope8064 {
            get {
                return ResourceManager.GetString("Horoscope8064", resourceCulture);
            }
        }

        internal static string Horoscope8065 {
            get {
                return ResourceManager.GetString("Horoscope8065", resourceCulture);
            }
        }
        
        internal static string Horoscope8066 {
            get {
                return ResourceManager.GetString("Horoscope8066", resourceCulture);
            }
        }
        
        internal static string Horoscope8067 {
            get {
                return ResourceManager.GetString("Horoscope8067", resourceCulture);
            }
        }
        
        internal static string Horoscope8068 {
            get {
                return ResourceManager.GetString("Horoscope8068", resourceCulture);
            }
        }
        
        internal static string Horoscope8069 {
            get {
                return ResourceManager.GetString("Horoscope8069", resourceCulture);
            }
        }
        
        internal static string Horoscope807 {
            get {
                return ResourceManager.GetString("Horoscope807", resourceCulture);
            }
        }
        
        internal static string Horoscope8070 {
            get {
                return ResourceManager.GetString("Horoscope8070", resourceCulture);
            }
        }
        
        internal static string Horoscope8071 {
            get {
                return ResourceManager.GetString("Horoscope8071", resourceCulture);
            }
        }
        
        internal static string Horoscope8072 {
            get {
                return ResourceManager.GetString("Horoscope8072", resourceCulture);
            }
        }
        
        internal static string Horoscope8073 {
            get {
                return ResourceManager.GetString("Horoscope8073", resourceCulture);
            }
        }
        
        internal static string Horoscope8074 {
            get {
                return ResourceManager.GetString("Horoscope8074", resourceCulture);
            }
        }
        
        internal static string Horoscope8075 {
            get {
                return ResourceManager.GetString("Horoscope8075", resourceCulture);
            }
        }
        
        internal static string Horoscope8076 {
            get {
                return ResourceManager.GetString("Horoscope8076", resourceCulture);
            }
        }
        
        internal static string Horoscope8077 {
            get {
                return ResourceManager.GetString("Horoscope8077", resourceCulture);
            }
        }
        
        internal static string Horoscope8078 {
            get {
                return ResourceManager.GetString("Horoscope8078", resourceCulture);
            }
        }
        
        internal static string Horoscope8079 {
            get {
                return ResourceManager.GetString("Horoscope8079", resourceCulture);
            }
        }
        
        internal static string Horoscope808 {
            get {
                return ResourceManager.GetString("Horoscope808", resourceCulture);
            }
        }
        
        internal static string Horoscope8080 {
            get {
                return ResourceManager.GetString("Horoscope8080", resourceCulture);
            }
        }
        
        internal static string Horoscope8081 {
            get {
                return ResourceManager.GetString("Horoscope8081", resourceCulture);
            }
        }
        
        internal static string Horoscope8082 {
            get {
                return ResourceManager.GetString("Horoscope8082", resourceCulture);
            }
        }
        
        internal static string Horoscope8083 {
            get {
                return ResourceManager.GetString("Horoscope8083", resourceCulture);
            }
        }
        
        internal static string Horoscope8084 {
            get {
                return ResourceManager.GetString("Horoscope8084", resourceCulture);
            }
        }
        
        internal static string Horoscope8085 {
            get {
                return ResourceManager.GetString("Horoscope8085", resourceCulture);
            }
        }
        
        internal static string Horoscope8086 {
            get {
                return ResourceManager.GetString("Horoscope8086", resourceCulture);
            }
        }
        
        internal static string Horoscope8087 {
            get {
                return ResourceManager.GetString("Horoscope8087", resourceCulture);
            }
        }
        
        internal static string Horoscope8088 {
            get {
                return ResourceManager.GetString("Horoscope8088", resourceCulture);
            }
        }
        
        internal static string Horoscope8089 {
            get {
                return ResourceManager.GetString("Horoscope8089", resourceCulture);
            }
        }
        
        internal static string Horoscope809 {
            get {
                return ResourceManager.GetString("Horoscope809", resourceCulture);
            }
        }
        
        internal static string Horoscope8090 {
            get {
                return ResourceManager.GetString("Horoscope8090", resourceCulture);
            }
        }
        
        internal static string Horoscope8091 {
            get {
                return ResourceManager.GetString("Horoscope8091", resourceCulture);
            }
        }
        
        internal static string Horoscope8092 {
            get {
                return ResourceManager.GetString("Horoscope8092", resourceCulture);
            }
        }
        
        internal static string Horoscope8093 {
            get {
                return ResourceManager.GetString("Horoscope8093", resourceCulture);
            }
        }
        
        internal static string Horoscope8094 {
            get {
                return ResourceManager.GetString("Horoscope8094", resourceCulture);
            }
        }
        
        internal static string Horoscope8095 {
            get {
                return ResourceManager.GetString("Horoscope8095", resourceCulture);
            }
        }
        
        internal static string Horoscope8096 {
            get {
                return ResourceManager.GetString("Horoscope8096", resourceCulture);
            }
        }
        
        internal static string Horoscope8097 {
            get {
                return ResourceManager.GetString("Horoscope8097", resourceCulture);
            }
        }
        
        internal static string Horoscope8098 {
            get {
                return ResourceManager.GetString("Horoscope8098", resourceCulture);
            }
        }
        
        internal static string Horoscope8099 {
            get {
                return ResourceManager.GetString("Horoscope8099", resourceCulture);
            }
        }
        
        internal static string Horoscope81 {
            get {
                return ResourceManager.GetString("Horoscope81", resourceCulture);
            }
        }
        
        internal static string Horoscope810 {
            get {
                return ResourceManager.GetString("Horoscope810", resourceCulture);
            }
        }
        
        internal static string Horoscope8100 {
            get {
                return ResourceManager.GetString("Horoscope8100", resourceCulture);
            }
        }

        internal static string Horoscope8101 {
            get {
                return ResourceManager.GetString("Horoscope8101", resourceCulture);
            }
        }
        
        internal static string Horoscope8102 {
            get {
                return ResourceManager.GetString("Horoscope8102", resourceCulture);
            }
        }
        
        internal static string Horoscope8103 {
            get {
                return ResourceManager.GetString("Horoscope8103", resourceCulture);
            }
        }
        
        internal static string Horoscope8104 {
            get {
                return ResourceManager.GetString("Horoscope8104", resourceCulture);
            }
        }
        
        internal static string Horoscope8105 {
            get {
                return ResourceManager.GetString("Horoscope8105", resourceCulture);
            }
        }
        
        internal static string Horoscope8106 {
            get {
                return ResourceManager.GetString("Horoscope8106", resourceCulture);
            }
        }
        
        internal static string Horoscope8107 {
            get {
                return ResourceManager.GetString("Horoscope8107", resourceCulture);
            }
        }
        
        internal static string Horoscope8108 {
            get {
                return ResourceManager.GetString("Horoscope8108", resourceCulture);
            }
        }
        
        internal static string Horoscope8109 {
            get {
                return ResourceManager.GetString("Horoscope8109", resourceCulture);
            }
        }
        
        internal static string Horoscope811 {
            get {
                return ResourceManager.GetString("Horoscope811", resourceCulture);
            }
        }
        
        internal static string Horoscope8110 {
            get {
                return ResourceManager.GetString("Horoscope8110", resourceCulture);
            }
        }
        
        internal static string Horoscope8111 {
            get {
                return ResourceManager.GetString("Horoscope8111", resourceCulture);
            }
        }
        
        internal static string Horoscope8112 {
            get {
                return ResourceManager.GetString("Horoscope8112", resourceCulture);
            }
        }
        
        internal static string Horoscope8113 {
            get {
                return ResourceManager.GetString("Horoscope8113", resourceCulture);
            }
        }
        
        internal static string Horoscope8114 {
            get {
                return ResourceManager.GetString("Horoscope8114", resourceCulture);
            }
        }
        
        internal static string Horoscope8115 {
            get {
                return ResourceManager.GetString("Horoscope8115", resourceCulture);
            }
        }
        
        internal static string Horoscope8116 {
            get {
                return ResourceManager.GetString("Horoscope8116", resourceCulture);
            }
        }
        
        internal static string Horoscope8117 {
            get {
                return ResourceManager.GetString("Horoscope8117", resourceCulture);
            }
        }
        
        internal static string Horoscope8118 {
            get {
                return ResourceManager.GetString("Horoscope8118", resourceCulture);
            }
        }
        
        internal static string Horoscope8119 {
            get {
                return ResourceManager.GetString("Horoscope8119", resourceCulture);
            }
        }
        
        internal static string Horoscope812 {
            get {
                return ResourceManager.GetString("Horoscope812", resourceCulture);
            }
        }
        
        internal static string Horoscope8120 {
            get {
                return ResourceManager.GetString("Horoscope8120", resourceCulture);
            }
        }
        
        internal static string Horoscope8121 {
            get {
                return ResourceManager.GetString("Horoscope8121", resourceCulture);
            }
        }
        
        internal static string Horoscope8122 {
            get {
                return ResourceManager.GetString("Horoscope8122", resourceCulture);
            }
        }
        
        internal static string Horoscope8123 {
            get {
                return ResourceManager.GetString("Horoscope8123", resourceCulture);
            }
        }
        
        internal static string Horoscope8124 {
            get {
                return ResourceManager.GetString("Horoscope8124", resourceCulture);
            }
        }
        
        internal static string Horoscope8125 {
            get {
                return ResourceManager.GetString("Horoscope8125", resourceCulture);
            }
        }
        
        internal static string Horoscope8126 {
            get {
                return ResourceManager.GetString("Horoscope8126", resourceCulture);
            }
        }
        
        internal static string Horoscope8127 {
            get {
                return ResourceManager.GetString("Horoscope8127", resourceCulture);
            }
        }
        
        internal static string Horoscope8128 {
            get {
                return ResourceManager.GetString("Horoscope8128", resourceCulture);
            }
        }
        
        internal static string Horoscope8129 {
            get {
                return ResourceManager.GetString("Horoscope8129", resourceCulture);
            }
        }
        
        internal static string Horoscope813 {
            get {
                return ResourceManager.GetString("Horoscope813", resourceCulture);
            }
        }
        
        internal static string Horoscope8130 {
            get {
                return ResourceManager.GetString("Horoscope8130", resourceCulture);
            }
        }
        
        internal static string Horoscope8131 {
            get {
                return ResourceManager.GetString("Horoscope8131", resourceCulture);
            }
        }
        
        internal static string Horoscope8132 {
            get {
                return ResourceManager.GetString("Horoscope8132", resourceCulture);
            }
        }
        
        internal static string Horoscope8133 {
            get {
                return ResourceManager.GetString("Horoscope8133", resourceCulture);
            }
        }
        
        internal static string Horoscope8134 {
            get {
                return ResourceManager.GetString("Horoscope8134", resourceCulture);
            }
        }
        
        internal static string Horoscope8135 {
            get {
                return ResourceManager.GetString("Horoscope8135", resourceCulture);
            }
        }
        
        internal static string Horoscope8136 {
            get {
                return ResourceManager.GetString("Horoscope8136", resourceCulture);
            }
        }
        
        internal static string Horoscope8137 {
            get {
                return ResourceManager.GetString("Horoscope8137", resourceCulture);
            }
        }
        
        internal static string Horoscope8138 {
            get {
                return ResourceManager.GetString("Horoscope8138", resourceCulture);
            }
        }
        
        internal static string Horoscope8139 {
            get {
                return ResourceManager.GetString("Horoscope8139", resourceCulture);
            }
        }
        
        internal static string Horoscope814 {
            get {
                return ResourceManager.GetString("Horoscope814", resourceCulture);
            }
        }
        
        internal static string Horoscope8140 {
            get {
                return ResourceManager.GetString("Horoscope8140", resourceCulture);
            }
        }
        
        internal static string Horoscope8141 {
            get {
                return ResourceManager.GetString("Horoscope8141", resourceCulture);
            }
        }
        
        internal static string Horoscope8142 {
            get {
                return ResourceManager.GetString("Horoscope8142", resourceCulture);
            }
        }
        
        internal static string Horoscope8143 {
            get {
                return ResourceManager.GetString("Horoscope8143", resourceCulture);
            }
        }
        
        internal static string Horoscope8144 {
            get {
                return ResourceManager.GetString("Horoscope8144", resourceCulture);
            }
        }
        
        internal static string Horoscope8145 {
            get {
                return ResourceManager.GetString("Horoscope8145", resourceCulture);
            }
        }
        
        internal static string Horoscope8146 {
            get {
                return ResourceManager.GetString("Horoscope8146", resourceCulture);
            }
        }
        
        internal static string Horoscope8147 {
            get {
                return ResourceManager.GetString("Horoscope8147", resourceCulture);
            }
        }
        
        internal static string Horoscope8148 {
            get {
                return ResourceManager.GetString("Horoscope8148", resourceCulture);
            }
        }
        
        internal static string Horoscope8149 {
            get {
                return ResourceManager.GetString("Horoscope8149", resourceCulture);
            }
        }
        
        internal static string Horoscope815 {
            get {
                return ResourceManager.GetString("Horoscope815", resourceCulture);
            }
        }
        
        internal static string Horoscope8150 {
            get {
                return ResourceManager.GetString("Horoscope8150", resourceCulture);
            }
        }
        
        internal static string Horoscope8151 {
            get {
                return ResourceManager.GetString("Horoscope8151", resourceCulture);
            }
        }
        
        internal static string Horoscope8152 {
            get {
                return ResourceManager.GetString("Horoscope8152", resourceCulture);
            }
        }
        
        internal static string Horoscope8153 {
            get {
                return ResourceManager.GetString("Horoscope8153", resourceCulture);
            }
        }
        
        internal static string Horoscope8154 {
            get {
                return ResourceManager.GetString("Horoscope8154", resourceCulture);
            }
        }
        
        internal static string Horoscope8155 {
            get {
                return ResourceManager.GetString("Horoscope8155", resourceCulture);
            }
        }
        
        internal static string Horoscope8156 {
            get {
                return ResourceManager.GetString("Horoscope8156", resourceCulture);
            }
        }
        
        internal static string Horoscope8157 {
            get {
                return ResourceManager.GetString("Horoscope8157", resourceCulture);
            }
        }
        
        internal static string Horoscope8158 {
            get {
                return ResourceManager.GetString("Horoscope8158", resourceCulture);
            }
        }
        
        internal static string Horoscope8159 {
            get {
                return ResourceManager.GetString("Horoscope8159", resourceCulture);
            }
        }
        
        internal static string Horoscope816 {
            get {
                return ResourceManager.GetString("Horoscope816", resourceCulture);
            }
        }
        
        internal static string Horoscope8160 {
            get {
                return ResourceManager.GetString("Horoscope8160", resourceCulture);
            }
        }
        
        internal static string Horoscope8161 {
            get {
                return ResourceManager.GetString("Horoscope8161", resourceCulture);
            }
        }
        
        internal static string Horoscope8162 {
            get {
                return ResourceManager.GetString("Horoscope8162", resourceCulture);
            }
        }
        
        internal static string Horoscope8163 {
            get {
                return ResourceManager.GetString("Horoscope8163", resourceCulture);
            }
        }
        
        internal static string Horoscope8164 {
            get {
                return ResourceManager.GetString("Horoscope8164", resourceCulture);
            }
        }
        
        internal static string Horoscope8165 {
            get {
                return ResourceManager.GetString("Horoscope8165", resourceCulture);
            }
        }
        
        internal static string Horoscope8166 {
            get {
                return ResourceManager.GetString("Horoscope8166", resourceCulture);
            }
        }
        
        internal static string Horoscope8167 {
            get {
                return ResourceManager.GetString("Horoscope8167", resourceCulture);
            }
        }
        
        internal static string Horoscope8168 {
            get {
                return ResourceManager.GetString("Horoscope8168", resourceCulture);
            }
        }
        
        internal static string Horoscope8169 {
            get {
                return ResourceManager.GetString("Horoscope8169", resourceCulture);
            }
        }
        
        internal static string Horoscope817 {
            get {
                return ResourceManager.GetString("Horoscope817", resourceCulture);
            }
        }
        
        internal static string Horoscope8170 {
            get {
                return ResourceManager.GetString("Horoscope8170", resourceCulture);
            }
        }
        
        internal static string Horoscope8171 {
            get {
                return ResourceManager.GetString("Horoscope8171", resourceCulture);
            }
        }

        internal static string Horoscope8172 {
            get {
                return ResourceManager.GetString("Horoscope8172", resourceCulture);
            }
        }
        
        internal static string Horoscope8173 {
            get {
                return ResourceManager.GetString("Horoscope8173", resourceCulture);
            }
        }
        
        internal static string Horoscope8174 {
            get {
                return ResourceManager.GetString("Horoscope8174", resourceCulture);
            }
        }
        
        internal static string Horoscope8175 {
            get {
                return ResourceManager.GetString("Horoscope8175", resourceCulture);
            }
        }
        
        internal static string Horoscope8176 {
            get {
                return ResourceManager.GetString("Horoscope8176", resourceCulture);
            }
        }
        
        internal static string Horoscope8177 {
            get {
                return ResourceManager.GetString("Horoscope8177", resourceCulture);
            }
        }
        
        internal static string Horoscope8178 {
            get {
                return ResourceManager.GetString("Horoscope8178", resourceCulture);
            }
        }
        
        internal static string Horoscope8179 {
            get {
                return ResourceManager.GetString("Horoscope8179", resourceCulture);
            }
        }
        
        internal static string Horoscope818 {
            get {
                return ResourceManager.GetString("Horoscope818", resourceCulture);
            }
        }
        
        internal static string Horoscope8180 {
            get {
                return ResourceManager.GetString("Horoscope8180", resourceCulture);
            }
        }
        
        internal static string Horoscope8181 {
            get {
                return ResourceManager.GetString("Horoscope8181", resourceCulture);
            }
        }
        
        internal static string Horoscope8182 {
            get {
                return ResourceManager.GetString("Horoscope8182", resourceCulture);
            }
        }
        
        internal static string Horoscope8183 {
            get {
                return ResourceManager.GetString("Horoscope8183", resourceCulture);
            }
        }
        
        internal static string Horoscope8184 {
            get {
                return ResourceManager.GetString("Horoscope8184", resourceCulture);
            }
        }
        
        internal static string Horoscope8185 {
            get {
                return ResourceManager.GetString("Horoscope8185", resourceCulture);
            }
        }
        
        internal static string Horoscope8186 {
            get {
                return ResourceManager.GetString("Horoscope8186", resourceCulture);
            }
        }
        
        internal static string Horoscope8187 {
            get {
                return ResourceManager.GetString("Horoscope8187", resourceCulture);
            }
        }
        
        internal static string Horoscope8188 {
            get {
                return ResourceManager.GetString("Horoscope8188", resourceCulture);
            }
        }
        
        internal static string Horoscope8189 {
            get {
                return ResourceManager.GetString("Horoscope8189", resourceCulture);
            }
        }
        
        internal static string Horoscope819 {
            get {
                return ResourceManager.GetString("Horoscope819", resourceCulture);
            }
        }
        
        internal static string Horoscope8190 {
            get {
                return ResourceManager.GetString("Horoscope8190", resourceCulture);
            }
        }
        
        internal static string Horoscope8191 {
            get {
                return ResourceManager.GetString("Horoscope8191", resourceCulture);
            }
        }

        internal static string Horoscope8192 {
            get {
                return ResourceManager.GetString("Horoscope8192", resourceCulture);
            }
        }
        
        internal static string Horoscope8193 {
            get {
                return ResourceManager.GetString("Horoscope8193", resourceCulture);
            }
        }
        
        internal static string Horoscope8194 {
            get {
                return ResourceManager.GetString("Horoscope8194", resourceCulture);
            }
        }
        
        internal static string Horoscope8195 {
            get {
                return ResourceManager.GetString("Horoscope8195", resourceCulture);
            }
        }
        
        internal static string Horoscope8196 {
            get {
                return ResourceManager.GetString("Horoscope8196", resourceCulture);
            }
        }
        
        internal static string Horoscope8197 {
            get {
                return ResourceManager.GetString("Horoscope8197", resourceCulture);
            }
        }
        
        internal static string Horoscope8198 {
            get {
                return ResourceManager.GetString("Horoscope8198", resourceCulture);
            }
        }
        
        internal static string Horoscope8199 {
            get {
                return ResourceManager.GetString("Horoscope8199", resourceCulture);
            }
        }
        
        internal static string Horoscope82 {
            get {
                return ResourceManager.GetString("Horoscope82", resourceCulture);
            }
        }
        
        internal static string Horoscope820 {
            get {
                return ResourceManager.GetString("Horoscope820", resourceCulture);
            }
        }
        
        internal static string Horoscope8200 {
            get {
                return ResourceManager.GetString("Horoscope8200", resourceCulture);
            }
        }
        
        internal static string Horoscope8201 {
            get {
                return ResourceManager.GetString("Horoscope8201", resourceCulture);
            }
        }
        
        internal static string Horoscope8202 {
            get {
                return ResourceManager.GetString("Horoscope8202", resourceCulture);
            }
        }
        
        internal static string Horoscope8203 {
            get {
                return ResourceManager.GetString("Horoscope8203", resourceCulture);
            }
        }
        
        internal static string Horoscope8204 {
            get {
                return ResourceManager.GetString("Horoscope8204", resourceCulture);
            }
        }
        
        internal static string Horoscope8205 {
            get {
                return ResourceManager.GetString("Horoscope8205", resourceCulture);
            }
        }
        
        internal static string Horoscope8206 {
            get {
                return ResourceManager.GetString("Horoscope8206", resourceCulture);
            }
        }
        
        internal static string Horoscope8207 {
            get {
                return ResourceManager.GetString("Horoscope8207", resourceCulture);
            }
        }
        
        internal static string Horoscope8208 {
            get {
                return ResourceManager.GetString("Horoscope8208", resourceCulture);
            }
        }
        
        internal static string Horoscope8209 {
            get {
                return ResourceManager.GetString("Horoscope8209", resourceCulture);
            }
        }
        
        internal static string Horoscope821 {
            get {
                return ResourceManager.GetString("Horoscope821", resourceCulture);
            }
        }
        
        internal static string Horoscope8210 {
            get {
                return ResourceManager.GetString("Horoscope8210", resourceCulture);
            }
        }
        
        internal static string Horoscope8211 {
            get {
                return ResourceManager.GetString("Horoscope8211", resourceCulture);
            }
        }
        
        internal static string Horoscope8212 {
            get {
                return ResourceManager.GetString("Horoscope8212", resourceCulture);
            }
        }
        
        internal static string Horoscope8213 {
            get {
                return ResourceManager.GetString("Horoscope8213", resourceCulture);
            }
        }
        
        internal static string Horoscope8214 {
            get {
                return ResourceManager.GetString("Horoscope8214", resourceCulture);
            }
        }
        
        internal static string Horoscope8215 {
            get {
                return ResourceManager.GetString("Horoscope8215", resourceCulture);
            }
        }
        
        internal static string Horoscope8216 {
            get {
                return ResourceManager.GetString("Horoscope8216", resourceCulture);
            }
        }
        
        internal static string Horoscope8217 {
            get {
                return ResourceManager.GetString("Horoscope8217", resourceCulture);
            }
        }
        
        internal static string Horoscope8218 {
            get {
                return ResourceManager.GetString("Horoscope8218", resourceCulture);
            }
        }
        
        internal static string Horoscope8219 {
            get {
                return ResourceManager.GetString("Horoscope8219", resourceCulture);
            }
        }
        
        internal static string Horoscope822 {
            get {
                return ResourceManager.GetString("Horoscope822", resourceCulture);
            }
        }
        
        internal static string Horoscope8220 {
            get {
                return ResourceManager.GetString("Horoscope8220", resourceCulture);
            }
        }
        
        internal static string Horoscope8221 {
            get {
                return ResourceManager.GetString("Horoscope8221", resourceCulture);
            }
        }
        
        internal static string Horoscope8222 {
            get {
                return ResourceManager.GetString("Horoscope8222", resourceCulture);
            }
        }
        
        internal static string Horoscope8223 {
            get {
                return ResourceManager.GetString("Horoscope8223", resourceCulture);
            }
        }
        
        internal static string Horoscope8224 {
            get {
                return ResourceManager.GetString("Horoscope8224", resourceCulture);
            }
        }
        
        internal static string Horoscope8225 {
            get {
                return ResourceManager.GetString("Horoscope8225", resourceCulture);
            }
        }
        
        internal static string Horoscope8226 {
            get {
                return ResourceManager.GetString("Horoscope8226", resourceCulture);
            }
        }
        
        internal static string Horoscope8227 {
            get {
                return ResourceManager.GetString("Horoscope8227", resourceCulture);
            }
        }
        
        internal static string Horoscope8228 {
            get {
                return ResourceManager.GetString("Horoscope8228", resourceCulture);
            }
        }
        
        internal static string Horoscope8229 {
            get {
                return ResourceManager.GetString("Horoscope8229", resourceCulture);
            }
        }
        
        internal static string Horoscope823 {
            get {
                return ResourceManager.GetString("Horoscope823", resourceCulture);
            }
        }
        
        internal static string Horoscope8230 {
            get {
                return ResourceManager.GetString("Horoscope8230", resourceCulture);
            }
        }
        
        internal static string Horoscope8231 {
            get {
                return ResourceManager.GetString("Horoscope8231", resourceCulture);
            }
        }
        
        internal static string Horoscope8232 {
            get {
                return ResourceManager.GetString("Horoscope8232", resourceCulture);
            }
        }
        
        internal static string Horoscope8233 {
            get {
                return ResourceManager.GetString("Horoscope8233", resourceCulture);
            }
        }
        
        internal static string Horoscope8234 {
            get {
                return ResourceManager.GetString("Horoscope8234", resourceCulture);
            }
        }
        
        internal static string Horoscope8235 {
            get {
                return ResourceManager.GetString("Horoscope8235", resourceCulture);
            }
        }
        
        internal static string Horoscope8236 {
            get {
                return ResourceManager.GetString("Horoscope8236", resourceCulture);
            }
        }
        
        internal static string Horoscope8237 {
            get {
                return ResourceManager.GetString("Horoscope8237", resourceCulture);
            }
        }
        
        internal static string Horoscope8238 {
            get {
                return ResourceManager.GetString("Horoscope8238", resourceCulture);
            }
        }
        
        internal static string Horoscope8239 {
            get {
                return ResourceManager.GetString("Horoscope8239", resourceCulture);
            }
        }
        
        internal static string Horoscope824 {
            get {
                return ResourceManager.GetString("Horoscope824", resourceCulture);
            }
        }
    }
}
