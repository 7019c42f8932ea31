namespace LorveRia.CommonResources {
    internal partial class ResourceHoroscope {
        
        internal static string Horoscope2091
        {
            get
            {
                return ResourceManager.GetString("Horoscope2091", resourceCulture);
            }
        }
        
        internal static string Horoscope2092
        {
            get
            {
                return ResourceManager.GetString("Horoscope2092", resourceCulture);
            }
        }

        internal static string Horoscope2093
        {
            get
            {
                return ResourceManager.GetString("Horoscope2093", resourceCulture);
            }
        }

        internal static string Horoscope2094
        {
            get
            {
                return ResourceManager.GetString("Horoscope2094", resourceCulture);
            }
        }

        internal static string Horoscope2095
        {
            get
            {
                return ResourceManager.GetString("Horoscope2095", resourceCulture);
            }
        }

        internal static string Horoscope2096
        {
            get
            {
                return ResourceManager.GetString("Horoscope2096", resourceCulture);
            }
        }

        internal static string Horoscope2097
        {
            get
            {
                return ResourceManager.GetString("Horoscope2097", resourceCulture);
            }
        }

        internal static string Horoscope2098
        {
            get
            {
                return ResourceManager.GetString("Horoscope2098", resourceCulture);
            }
        }

        internal static string Horoscope2099
        {
            get
            {
                return ResourceManager.GetString("Horoscope2099", resourceCulture);
            }
        }
        
        internal static string Horoscope21
        {
            get
            {
                return ResourceManager.GetString("Horoscope21", resourceCulture);
            }
        }
        
        internal static string Horoscope210
        {
            get
            {
                return ResourceManager.GetString("Horoscope210", resourceCulture);
            }
        }

        internal static string Horoscope2100
        {
            get
            {
                return ResourceManager.GetString("Horoscope2100", resourceCulture);
            }
        }

        internal static string Horoscope2101
        {
            get
            {
                return ResourceManager.GetString("Horoscope2101", resourceCulture);
            }
        }

        internal static string Horoscope2102
        {
            get
            {
                return ResourceManager.GetString("Horoscope2102", resourceCulture);
            }
        }

        internal static string Horoscope2103
        {
            get
            {
                return ResourceManager.GetString("Horoscope2103", resourceCulture);
            }
        }

        internal static string Horoscope2104
        {
            get
            {
                return ResourceManager.GetString("Horoscope2104", resourceCulture);
            }
        }

        internal static string Horoscope2105
        {
            get
            {
                return ResourceManager.GetString("Horoscope2105", resourceCulture);
            }
        }

        internal static string Horoscope2106
        {
            get
            {
                return ResourceManager.GetString("Horoscope2106", resourceCulture);
            }
        }

        internal static string Horoscope2107
        {
            get
            {
                return ResourceManager.GetString("Horoscope2107", resourceCulture);
            }
        }

        internal static string Horoscope2108
        {
            get
            {
                return ResourceManager.GetString("Horoscope2108", resourceCulture);
            }
        }

        internal static string Horoscope2109
        {
            get
            {
                return ResourceManager.GetString("Horoscope2109", resourceCulture);
            }
        }
        
        internal static string Horoscope211
        {
            get
            {
                return ResourceManager.GetString("Horoscope211", resourceCulture);
            }
        }
        
        internal static string Horoscope2110
        {
            get
            {
                return ResourceManager.GetString("Horoscope2110", resourceCulture);
            }
        }

        internal static string Horoscope2111
        {
            get
            {
                return ResourceManager.GetString("Horoscope2111", resourceCulture);
            }
        }

        internal static string Horoscope2112
        {
            get
            {
                return ResourceManager.GetString("Horoscope2112", resourceCulture);
            }
        }

        internal static string Horoscope2113
        {
            get
            {
                return ResourceManager.GetString("Horoscope2113", resourceCulture);
            }
        }

        internal static string Horoscope2114
        {
            get
            {
                return ResourceManager.GetString("Horoscope2114", resourceCulture);
            }
        }

        internal static string Horoscope2115
        {
            get
            {
                return ResourceManager.GetString("Horoscope2115", resourceCulture);
            }
        }

        internal static string Horoscope2116
        {
            get
            {
                return ResourceManager.GetString("Horoscope2116", resourceCulture);
            }
        }

        internal static string Horoscope2117
        {
            get
            {
                return ResourceManager.GetString("Horoscope2117", resourceCulture);
            }
        }

        internal static string Horoscope2118
        {
            get
            {
                return ResourceManager.GetString("Horoscope2118", resourceCulture);
            }
        }

        internal static string Horoscope2119
        {
            get
            {
                return ResourceManager.GetString("Horoscope2119", resourceCulture);
            }
        }
        
        internal static string Horoscope212
        {
            get
            {
                return ResourceManager.GetString("Horoscope212", resourceCulture);
            }
        }
        
        internal static string Horoscope2120
        {
            get
            {
                return ResourceManager.GetString("Horoscope2120", resourceCulture);
            }
        }

        internal static string Horoscope2121
        {
            get
            {
                return ResourceManager.GetString("Horoscope2121", resourceCulture);
            }
        }

        internal static string Horoscope2122
        {
            get
            {
                return ResourceManager.GetString("Horoscope2122", resourceCulture);
            }
        }

        internal static string Horoscope2123
        {
            get
            {
                return ResourceManager.GetString("Horoscope2123", resourceCulture);
            }
        }

        internal static string Horoscope2124
        {
            get
            {
                return ResourceManager.GetString("Horoscope2124", resourceCulture);
            }
        }

        internal static string Horoscope2125
        {
            get
            {
                return ResourceManager.GetString("Horoscope2125", resourceCulture);
            }
        }

        internal static string Horoscope2126
        {
            get
            {
                return ResourceManager.GetString("Horoscope2126", resourceCulture);
            }
        }

        internal static string Horoscope2127
        {
            get
            {
                return ResourceManager.GetString("Horoscope2127", resourceCulture);
            }
        }

        internal static string Horoscope2128
        {
            get
            {
                return ResourceManager.GetString("Horoscope2128", resourceCulture);
            }
        }

        internal static string Horoscope2129
        {
            get
            {
                return ResourceManager.GetString("Horoscope2129", resourceCulture);
            }
        }
        
        internal static string Horoscope213
        {
            get
            {
                return ResourceManager.GetString("Horoscope213", resourceCulture);
            }
        }
        
        internal static string Horoscope2130
        {
            get
            {
                return ResourceManager.GetString("Horoscope2130", resourceCulture);
            }
        }

        internal static string Horoscope2131
        {
            get
            {
                return ResourceManager.GetString("Horoscope2131", resourceCulture);
            }
        }

        internal static string Horoscope2132
        {
            get
            {
                return ResourceManager.GetString("Horoscope2132", resourceCulture);
            }
        }

        internal static string Horoscope2133
        {
            get
            {
                return ResourceManager.GetString("Horoscope2133", resourceCulture);
            }
        }

        internal static string Horoscope2134
        {
            get
            {
                return ResourceManager.GetString("Horoscope2134", resourceCulture);
            }
        }

        internal static string Horoscope2135
        {
            get
            {
                return ResourceManager.GetString("Horoscope2135", resourceCulture);
            }
        }

        internal static string Horoscope2136
        {
            get
            {
                return ResourceManager.GetString("Horoscope2136", resourceCulture);
            }
        }

        internal static string Horoscope2137
        {
            get
            {
                return ResourceManager.GetString("Horoscope2137", resourceCulture);
            }
        }

        internal static string Horoscope2138
        {
            get
            {
                return ResourceManager.GetString("Horoscope2138", resourceCulture);
            }
        }

        internal static string Horoscope2139
        {
            get
            {
                return ResourceManager.GetString("Horoscope2139", resourceCulture);
            }
        }
        
        internal static string Horoscope214
        {
            get
            {
                return ResourceManager.GetString("Horoscope214", resourceCulture);
            }
        }
        
        internal static string Horoscope2140
        {
            get
            {
                return ResourceManager.GetString("Horoscope2140", resourceCulture);
            }
        }

        internal static string Horoscope2141
        {
            get
            {
                return ResourceManager.GetString("Horoscope2141", resourceCulture);
            }
        }

        internal static string Horoscope2142
        {
            get
            {
                return ResourceManager.GetString("Horoscope2142", resourceCulture);
            }
        }

        internal static string Horoscope2143
        {
            get
            {
                return ResourceManager.GetString("Horoscope2143", resourceCulture);
            }
        }

        internal static string Horoscope2144
        {
            get
            {
                return ResourceManager.GetString("Horoscope2144", resourceCulture);
            }
        }

        internal static string Horoscope2145
        {
            get
            {
                return ResourceManager.GetString("Horoscope2145", resourceCulture);
            }
        }

        internal static string Horoscope2146
        {
            get
            {
                return ResourceManager.GetString("Horoscope2146", resourceCulture);
            }
        }

        internal static string Horoscope2147
        {
            get
            {
                return ResourceManager.GetString("Horoscope2147", resourceCulture);
            }
        }

        internal static string Horoscope2148
        {
            get
            {
                return ResourceManager.GetString("Horoscope2148", resourceCulture);
            }
        }

        internal static string Horoscope2149
        {
            get
            {
                return ResourceManager.GetString("Horoscope2149", resourceCulture);
            }
        }
        
        internal static string Horoscope215
        {
            get
            {
                return ResourceManager.GetString("Horoscope215", resourceCulture);
            }
        }
        
        internal static string Horoscope2150
        {
            get
            {
                return ResourceManager.GetString("Horoscope2150", resourceCulture);
            }
        }

        internal static string Horoscope2151
        {
            get
            {
                return ResourceManager.GetString("Horoscope2151", resourceCulture);
            }
        }

        internal static string Horoscope2152
        {
            get
            {
                return ResourceManager.GetString("Horoscope2152", resourceCulture);
            }
        }

        internal static string Horoscope2153
        {
            get
            {
                return ResourceManager.GetString("Horoscope2153", resourceCulture);
            }
        }

        internal static string Horoscope2154
        {
            get
            {
                return ResourceManager.GetString("Horoscope2154", resourceCulture);
            }
        }

        internal static string Horoscope2155
        {
            get
            {
                return ResourceManager.GetString("Horoscope2155", resourceCulture);
            }
        }

        internal static string Horoscope2156
        {
            get
            {
                return ResourceManager.GetString("Horoscope2156", resourceCulture);
            }
        }

        internal static string Horoscope2157
        {
            get
            {
                return ResourceManager.GetString("Horoscope2157", resourceCulture);
            }
        }

        internal static string Horoscope2158
        {
            get
            {
                return ResourceManager.GetString("Horoscope2158", resourceCulture);
            }
        }

        internal static string Horoscope2159
        {
            get
            {
                return ResourceManager.GetString("Horoscope2159", resourceCulture);
            }
        }
        
        internal static string Horoscope216
        {
            get
            {
                return ResourceManager.GetString("Horoscope216", resourceCulture);
            }
        }
        
        internal static string Horoscope2160
        {
            get
            {
                return ResourceManager.GetString("Horoscope2160", resourceCulture);
            }
        }

        internal static string Horoscope2161
        {
            get
            {
                return ResourceManager.GetString("Horoscope2161", resourceCulture);
            }
        }

        internal static string Horoscope2162
        {
            get
            {
                return ResourceManager.GetString("Horoscope2162", resourceCulture);
            }
        }

        internal static string Horoscope2163
        {
            get
            {
                return ResourceManager.GetString("Horoscope2163", resourceCulture);
            }
        }

        internal static string Horoscope2164
        {
            get
            {
                return ResourceManager.GetString("Horoscope2164", resourceCulture);
            }
        }

        internal static string Horoscope2165
        {
            get
            {
                return ResourceManager.GetString("Horoscope2165", resourceCulture);
            }
        }

        internal static string Horoscope2166
        {
            get
            {
                return ResourceManager.GetString("Horoscope2166", resourceCulture);
            }
        }

        internal static string Horoscope2167
        {
            get
            {
                return ResourceManager.GetString("Horoscope2167", resourceCulture);
            }
        }

        internal static string Horoscope2168
        {
            get
            {
                return ResourceManager.GetString("Horoscope2168", resourceCulture);
            }
        }

        internal static string Horoscope2169
        {
            get
            {
                return ResourceManager.GetString("Horoscope2169", resourceCulture);
            }
        }
        
        internal static string Horoscope217
        {
            get
            {
                return ResourceManager.GetString("Horoscope217", resourceCulture);
            }
        }
        
        internal static string Horoscope2170
        {
            get
            {
                return ResourceManager.GetString("Horoscope2170", resourceCulture);
            }
        }

        internal static string Horoscope2171
        {
            get
            {
                return ResourceManager.GetString("Horoscope2171", resourceCulture);
            }
        }

        internal static string Horoscope2172
        {
            get
            {
                return ResourceManager.GetString("Horoscope2172", resourceCulture);
            }
        }

        internal static string Horoscope2173
        {
            get
            {
                return ResourceManager.GetString("Horoscope2173", resourceCulture);
            }
        }

        internal static string Horoscope2174
        {
            get
            {
                return ResourceManager.GetString("Horoscope2174", resourceCulture);
            }
        }

        internal static string Horoscope2175
        {
            get
            {
                return ResourceManager.GetString("Horoscope2175", resourceCulture);
            }
        }

        internal static string Horoscope2176
        {
            get
            {
                return ResourceManager.GetString("Horoscope2176", resourceCulture);
            }
        }

        internal static string Horoscope2177
        {
            get
            {
                return ResourceManager.GetString("Horoscope2177", resourceCulture);
            }
        }

        internal static string Horoscope2178
        {
            get
            {
                return ResourceManager.GetString("Horoscope2178", resourceCulture);
            }
        }

        internal static string Horoscope2179
        {
            get
            {
                return ResourceManager.GetString("Horoscope2179", resourceCulture);
            }
        }
        
        internal static string Horoscope218
        {
            get
            {
                return ResourceManager.GetString("Horoscope218", resourceCulture);
            }
        }
        
        internal static string Horoscope2180
        {
            get
            {
                return ResourceManager.GetString("Horoscope2180", resourceCulture);
            }
        }

        internal static string Horoscope2181
        {
            get
            {
                return ResourceManager.GetString("Horoscope2181", resourceCulture);
            }
        }

        internal static string Horoscope2182
        {
            get
            {
                return ResourceManager.GetString("Horoscope2182", resourceCulture);
            }
        }

        internal static string Horoscope2183
        {
            get
            {
                return ResourceManager.GetString("Horoscope2183", resourceCulture);
            }
        }

        internal static string Horoscope2184
        {
            get
            {
                return ResourceManager.GetString("Horoscope2184", resourceCulture);
            }
        }

        internal static string Horoscope2185
        {
            get
            {
                return ResourceManager.GetString("Horoscope2185", resourceCulture);
            }
        }

        internal static string Horoscope2186
        {
            get
            {
                return ResourceManager.GetString("Horoscope2186", resourceCulture);
            }
        }

        internal static string Horoscope2187
        {
            get
            {
                return ResourceManager.GetString("Horoscope2187", resourceCulture);
            }
        }

        internal static string Horoscope2188
        {
            get
            {
                return ResourceManager.GetString("Horoscope2188", resourceCulture);
            }
        }

        internal static string Horoscope2189
        {
            get
            {
                return ResourceManager.GetString("Horoscope2189", resourceCulture);
            }
        }
        
        internal static string Horoscope219
        {
            get
            {
                return ResourceManager.GetString("Horoscope219", resourceCulture);
            }
        }
        
        internal static string Horoscope2190
        {
            get
            {
                return ResourceManager.GetString("Horoscope2190", resourceCulture);
            }
        }

        internal static string Horoscope2191
        {
            get
            {
                return ResourceManager.GetString("Horoscope2191", resourceCulture);
            }
        }

        internal static string Horoscope2192
        {
            get
            {
                return ResourceManager.GetString("Horoscope2192", resourceCulture);
            }
        }

        internal static string Horoscope2193
        {
            get
            {
                return ResourceManager.GetString("Horoscope2193", resourceCulture);
            }
        }

        internal static string Horoscope2194
        {
            get
            {
                return ResourceManager.GetString("Horoscope2194", resourceCulture);
            }
        }

        internal static string Horoscope2195
        {
            get
            {
                return ResourceManager.GetString("Horoscope2195", resourceCulture);
            }
        }

        internal static string Horoscope2196
        {
            get
            {
                return ResourceManager.GetString("Horoscope2196", resourceCulture);
            }
        }

        internal static string Horoscope2197
        {
            get
            {
                return ResourceManager.GetString("Horoscope2197", resourceCulture);
            }
        }

        internal static string Horoscope2198
        {
            get
            {
                return ResourceManager.GetString("Horoscope2198", resourceCulture);
            }
        }

        internal static string Horoscope2199
        {
            get
            {
                return ResourceManager.GetString("Horoscope2199", resourceCulture);
            }
        }
        
        internal static string Horoscope22
        {
            get
            {
                return ResourceManager.GetString("Horoscope22", resourceCulture);
            }
        }
        
        internal static string Horoscope220
        {
            get
            {
                return ResourceManager.GetString("Horoscope220", resourceCulture);
            }
        }

        internal static string Horoscope2200
        {
            get
            {
                return ResourceManager.GetString("Horoscope2200", resourceCulture);
            }
        }

        internal static string Horoscope2201
        {
            get
            {
                return ResourceManager.GetString("Horoscope2201", resourceCulture);
            }
        }

        internal static string Horoscope2202
        {
            get
            {
                return ResourceManager.GetString("Horoscope2202", resourceCulture);
            }
        }

        internal static string Horoscope2203
        {
            get
            {
                return ResourceManager.GetString("Horoscope2203", resourceCulture);
            }
        }

        internal static string Horoscope2204
        {
            get
            {
                return ResourceManager.GetString("Horoscope2204", resourceCulture);
            }
        }

        internal static string Horoscope2205
        {
            get
            {
                return ResourceManager.GetString("Horoscope2205", resourceCulture);
            }
        }

        internal static string Horoscope2206
        {
            get
            {
                return ResourceManager.GetString("Horoscope2206", resourceCulture);
            }
        }

        internal static string Horoscope2207
        {
            get
            {
                return ResourceManager.GetString("Horoscope2207", resourceCulture);
            }
        }

        internal static string Horoscope2208
        {
            get
            {
                return ResourceManager.GetString("Horoscope2208", resourceCulture);
            }
        }

        internal static string Horoscope2209
        {
            get
            {
                return ResourceManager.GetString("Horoscope2209", resourceCulture);
            }
        }
        
        internal static string Horoscope221
        {
            get
            {
                return ResourceManager.GetString("Horoscope221", resourceCulture);
            }
        }
        
        internal static string Horoscope2210
        {
            get
            {
                return ResourceManager.GetString("Horoscope2210", resourceCulture);
            }
        }

        internal static string Horoscope2211
        {
            get
            {
                return ResourceManager.GetString("Horoscope2211", resourceCulture);
            }
        }

        internal static string Horoscope2212
        {
            get
            {
                return ResourceManager.GetString("Horoscope2212", resourceCulture);
            }
        }

        internal static string Horoscope2213
        {
            get
            {
                return ResourceManager.GetString("Horoscope2213", resourceCulture);
            }
        }

        internal static string Horoscope2214
        {
            get
            {
                return ResourceManager.GetString("Horoscope2214", resourceCulture);
            }
        }

        internal static string Horoscope2215
        {
            get
            {
                return ResourceManager.GetString("Horoscope2215", resourceCulture);
            }
        }

        internal static string Horoscope2216
        {
            get
            {
                return ResourceManager.GetString("Horoscope2216", resourceCulture);
            }
        }

        internal static string Horoscope2217
        {
            get
            {
                return ResourceManager.GetString("Horoscope2217", resourceCulture);
            }
        }

        internal static string Horoscope2218
        {
            get
            {
                return ResourceManager.GetString("Horoscope2218", resourceCulture);
            }
        }

        internal static string Horoscope2219
        {
            get
            {
                return ResourceManager.GetString("Horoscope2219", resourceCulture);
            }
        }
        
        internal static string Horoscope222
        {
            get
            {
                return ResourceManager.GetString("Horoscope222", resourceCulture);
            }
        }
        
        internal static string Horoscope2220
        {
            get
            {
                return ResourceManager.GetString("Horoscope2220", resourceCulture);
            }
        }

        internal static string Horoscope2221
        {
            get
            {
                return ResourceManager.GetString("Horoscope2221", resourceCulture);
            }
        }

        internal static string Horoscope2222
        {
            get
            {
                return ResourceManager.GetString("Horoscope2222", resourceCulture);
            }
        }

        internal static string Horoscope2223
        {
            get
            {
                return ResourceManager.GetString("Horoscope2223", resourceCulture);
            }
        }

        internal static string Horoscope2224
        {
            get
            {
                return ResourceManager.GetString("Horoscope2224", resourceCulture);
            }
        }

        internal static string Horoscope2225
        {
            get
            {
                return ResourceManager.GetString("Horoscope2225", resourceCulture);
            }
        }

        internal static string Horoscope2226
        {
            get
            {
                return ResourceManager.GetString("Horoscope2226", resourceCulture);
            }
        }

        internal static string Horoscope2227
        {
            get
            {
                return ResourceManager.GetString("Horoscope2227", resourceCulture);
            }
        }

        internal static string Horoscope2228
        {
            get
            {
                return ResourceManager.GetString("Horoscope2228", resourceCulture);
            }
        }

        internal static string Horoscope2229
        {
            get
            {
                return ResourceManager.GetString("Horoscope2229", resourceCulture);
            }
        }
        
        internal static string Horoscope223
        {
            get
            {
                return ResourceManager.GetString("Horoscope223", resourceCulture);
            }
        }
        
        internal static string Horoscope2230
        {
            get
            {
                return ResourceManager.GetString("Horoscope2230", resourceCulture);
            }
        }

        internal static string Horoscope2231
        {
            get
            {
                return ResourceManager.GetString("Horoscope2231", resourceCulture);
            }
        }

        internal static string Horoscope2232
        {
            get
            {
                return ResourceManager.GetString("Horoscope2232", resourceCulture);
            }
        }

        internal static string Horoscope2233
        {
            get
            {
                return ResourceManager.GetString("Horoscope2233", resourceCulture);
            }
        }

        internal static string Horoscope2234
        {
            get
            {
                return ResourceManager.GetString("Horoscope2234", resourceCulture);
            }
        }

        internal static string Horoscope2235
        {
            get
            {
                return ResourceManager.GetString("Horoscope2235", resourceCulture);
            }
        }

        internal static string Horoscope2236
        {
            get
            {
                return ResourceManager.GetString("Horoscope2236", resourceCulture);
            }
        }

        internal static string Horoscope2237
        {
            get
            {
                return ResourceManager.GetString("Horoscope2237", resourceCulture);
            }
        }

        internal static string Horoscope2238
        {
            get
            {
                return ResourceManager.GetString("Horoscope2238", resourceCulture);
            }
        }

        internal static string Horoscope2239
        {
            get
            {
                return ResourceManager.GetString("Horoscope2239", resourceCulture);
            }
        }
        
        internal static string Horoscope224
        {
            get
            {
                return ResourceManager.GetString("Horoscope224", resourceCulture);
            }
        }
        
        internal static string Horoscope2240
        {
            get
            {
                return ResourceManager.GetString("Horoscope2240", resourceCulture);
            }
        }

        internal static string Horoscope2241
        {
            get
            {
                return ResourceManager.GetString("Horoscope2241", resourceCulture);
            }
        }

        internal static string Horoscope2242
        {
            get
            {
                return ResourceManager.GetString("Horoscope2242", resourceCulture);
            }
        }

        internal static string Horoscope2243
        {
            get
            {
                return ResourceManager.GetString("Horoscope2243", resourceCulture);
            }
        }

        internal static string Horoscope2244
        {
            get
            {
                return ResourceManager.GetString("Horoscope2244", resourceCulture);
            }
        }

        internal static string Horoscope2245
        {
            get
            {
                return ResourceManager.GetString("Horoscope2245", resourceCulture);
            }
        }

        internal static string Horoscope2246
        {
            get
            {
                return ResourceManager.GetString("Horoscope2246", resourceCulture);
            }
        }

        internal static string Horoscope2247
        {
            get
            {
                return ResourceManager.GetString("Horoscope2247", resourceCulture);
            }
        }

        internal static string Horoscope2248
        {
            get
            {
                return ResourceManager.GetString("Horoscope2248", resourceCulture);
            }
        }

        internal static string Horoscope2249
        {
            get
            {
                return ResourceManager.GetString("Horoscope2249", resourceCulture);
            }
        }
        
        internal static string Horoscope225
        {
            get
            {
                return ResourceManager.GetString("Horoscope225", resourceCulture);
            }
        }
        
        internal static string Horoscope2250
        {
            get
            {
                return ResourceManager.GetString("Horoscope2250", resourceCulture);
            }
        }

        internal static string Horoscope2251
        {
            get
            {
                return ResourceManager.GetString("Horoscope2251", resourceCulture);
            }
        }

        internal static string Horoscope2252
        {
            get
            {
                return ResourceManager.GetString("Horoscope2252", resourceCulture);
            }
        }

        internal static string Horoscope2253
        {
            get
            {
                return ResourceManager.GetString("Horoscope2253", resourceCulture);
            }
        }

        internal static string Horoscope2254
        {
            get
            {
                return ResourceManager.GetString("Horoscope2254", resourceCulture);
            }
        }

        internal static string Horoscope2255
        {
            get
            {
                return ResourceManager.GetString("Horoscope2255", resourceCulture);
            }
        }

        internal static string Horoscope2256
        {
            get
            {
                return ResourceManager.GetString("Horoscope2256", resourceCulture);
            }
        }

        internal static string Horoscope2257
        {
            get
            {
                return ResourceManager.GetString("Horoscope2257", resourceCulture);
            }
        }

        internal static string Horoscope2258
        {
            get
            {
                return ResourceManager.GetString("Horoscope2258", resourceCulture);
            }
        }

        internal static string Horoscope2259
        {
            get
            {
                return ResourceManager.GetString("Horoscope2259", resourceCulture);
            }
        }
        
        internal static string Horoscope226
        {
            get
            {
                return ResourceManager.GetString("Horoscope226", resourceCulture);
            }
        }
        
        internal static string Horoscope2260
        {
            get
            {
                return ResourceManager.GetString("Horoscope2260", resourceCulture);
            }
        }

        internal static string Horoscope2261
        {
            get
            {
                return ResourceManager.GetString("Horoscope2261", resourceCulture);
            }
        }

        internal static string Horoscope2262
        {
            get
            {
                return ResourceManager.GetString("Horoscope2262", resourceCulture);
            }
        }

        internal static string Horoscope2263
        {
            get
            {
                return ResourceManager.GetString("Horoscope2263", resourceCulture);
            }
        }

        internal static string Horoscope2264
        {
            get
            {
                return ResourceManager.GetString("Horoscope2264", resourceCulture);
            }
        }

        internal static string Horoscope2265
        {
            get
            {
                return ResourceManager.GetString("Horoscope2265", resourceCulture);
            }
        }

        internal static string Horoscope2266
        {
            get
            {
                return ResourceManager.GetString("Horoscope2266", resourceCulture);
            }
        }

        internal static string Horoscope2267
        {
            get
            {
                return ResourceManager.GetString("Horoscope2267", resourceCulture);
            }
        }

        internal static string Horoscope2268
        {
            get
            {
                return ResourceManager.GetString("Horoscope2268", resourceCulture);
            }
        }

        internal static string Horoscope2269
        {
            get
            {
                return ResourceManager.GetString("Horoscope2269", resourceCulture);
            }
        }
        
        internal static string Horoscope227
        {
            get
            {
                return ResourceManager.GetString("Horoscope227", resourceCulture);
            }
        }
        
        internal static string Horoscope2270
        {
            get
            {
                return ResourceManager.GetString("Horoscope2270", resourceCulture);
            }
        }

        internal static string Horoscope2271
        {
            get
            {
                return ResourceManager.GetString("Horoscope2271", resourceCulture);
            }
        }

        internal static string Horoscope2272
        {
            get
            {
                return ResourceManager.GetString("Horoscope2272", resourceCulture);
            }
        }

        internal static string Horoscope2273
        {
            get
            {
                return ResourceManager.GetString("Horoscope2273", resourceCulture);
            }
        }

        internal static string Horoscope2274
        {
            get
            {
                return ResourceManager.GetString("Horoscope2274", resourceCulture);
            }
        }

        internal static string Horoscope2275
        {
            get
            {
                return ResourceManager.GetString("Horoscope2275", resourceCulture);
            }
        }

        internal static string Horoscope2276
        {
            get
            {
                return ResourceManager.GetString("Horoscope2276", resourceCulture);
            }
        }

        internal static string Horoscope2277
        {
            get
            {
                return ResourceManager.GetString("Horoscope2277", resourceCulture);
            }
        }

        internal static string Horoscope2278
        {
            get
            {
                return ResourceManager.GetString("Horoscope2278", resourceCulture);
            }
        }

        internal static string Horoscope2279
        {
            get
            {
                return ResourceManager.GetString("Horoscope2279", resourceCulture);
            }
        }
        
        internal static string Horoscope228
        {
            get
            {
                return ResourceManager.GetString("Horoscope228", resourceCulture);
            }
        }
        
        internal static string Horoscope2280
        {
            get
            {
                return ResourceManager.GetString("Horoscope2280", resourceCulture);
            }
        }

        internal static string Horoscope2281
        {
            get
            {
                return ResourceManager.GetString("Horoscope2281", resourceCulture);
            }
        }

        internal static string Horoscope2282
        {
            get
            {
                return ResourceManager.GetString("Horoscope2282", resourceCulture);
            }
        }

        internal static string Horoscope2283
        {
            get
            {
                return ResourceManager.GetString("Horoscope2283", resourceCulture);
            }
        }

        internal static string Horoscope2284
        {
            get
            {
                return ResourceManager.GetString("Horoscope2284", resourceCulture);
            }
        }

        internal static string Horoscope2285
        {
            get
            {
                return ResourceManager.GetString("Horoscope2285", resourceCulture);
            }
        }

        internal static string Horoscope2286
        {
            get
            {
                return ResourceManager.GetString("Horoscope2286", resourceCulture);
            }
        }

        internal static string Horoscope2287
        {
            get
            {
                return ResourceManager.GetString("Horoscope2287", resourceCulture);
            }
        }

        internal static string Horoscope2288
        {
            get
            {
                return ResourceManager.GetString("Horoscope2288", resourceCulture);
            }
        }

        internal static string Horoscope2289
        {
            get
            {
                return ResourceManager.GetString("Horoscope2289", resourceCulture);
            }
        }
        
        internal static string Horoscope229
        {
            get
            {
                return ResourceManager.GetString("Horoscope229", resourceCulture);
            }
        }
        
        internal static string Horoscope2290
        {
            get
            {
                return ResourceManager.GetString("Horoscope2290", resourceCulture);
            }
        }

        internal static string Horoscope2291
        {
            get
            {
                return ResourceManager.GetString("Horoscope2291", resourceCulture);
            }
        }

        internal static string Horoscope2292
        {
            get
            {
                return ResourceManager.GetString("Horoscope2292", resourceCulture);
            }
        }

        internal static string Horoscope2293
        {
            get
            {
                return ResourceManager.GetString("Horoscope2293", resourceCulture);
            }
        }

        internal static string Horoscope2294
        {
            get
            {
                return ResourceManager.GetString("Horoscope2294", resourceCulture);
            }
        }

        internal static string Horoscope2295
        {
            get
            {
                return ResourceManager.GetString("Horoscope2295", resourceCulture);
            }
        }

        internal static string Horoscope2296
        {
            get
            {
                return ResourceManager.GetString("Horoscope2296", resourceCulture);
            }
        }

        internal static string Horoscope2297
        {
            get
            {
                return ResourceManager.GetString("Horoscope2297", resourceCulture);
            }
        }

        internal static string Horoscope2298
        {
            get
            {
                return ResourceManager.GetString("Horoscope2298", resourceCulture);
            }
        }

        internal static string Horoscope2299
        {
            get
            {
                return ResourceManager.GetString("Horoscope2299", resourceCulture);
            }
        }
        
        internal static string Horoscope23
        {
            get
            {
                return ResourceManager.GetString("Horoscope23", resourceCulture);
            }
        }
        
        internal static string Horoscope230
        {
            get
            {
                return ResourceManager.GetString("Horoscope230", resourceCulture);
            }
        }

        internal static string Horoscope2300
        {
            get
            {
                return ResourceManager.GetString("Horoscope2300", resourceCulture);
            }
        }

        internal static string Horoscope2301
        {
            get
            {
                return ResourceManager.GetString("Horoscope2301", resourceCulture);
            }
        }

        internal static string Horoscope2302
        {
            get
            {
                return ResourceManager.GetString("Horoscope2302", resourceCulture);
            }
        }

        internal static string Horoscope2303
        {
            get
            {
                return ResourceManager.GetString("Horoscope2303", resourceCulture);
            }
        }

        internal static string Horoscope2304
        {
            get
            {
                return ResourceManager.GetString("Horoscope2304", resourceCulture);
            }
        }

        internal static string Horoscope2305
        {
            get
            {
                return ResourceManager.GetString("Horoscope2305", resourceCulture);
            }
        }

        internal static string Horoscope2306
        {
            get
            {
                return ResourceManager.GetString("Horoscope2306", resourceCulture);
            }
        }

        internal static string Horoscope2307
        {
            get
            {
                return ResourceManager.GetString("Horoscope2307", resourceCulture);
            }
        }

        internal static string Horoscope2308
        {
            get
            {
                return ResourceManager.GetString("Horoscope2308", resourceCulture);
            }
        }

        internal static string Horoscope2309
        {
            get
            {
                return ResourceManager.GetString("Horoscope2309", resourceCulture);
            }
        }
        
        internal static string Horoscope231
        {
            get
            {
                return ResourceManager.GetString("Horoscope231", resourceCulture);
            }
        }
    }
}
