/*
 * Exposes named text entries as read-only static string properties, each fetched through
 * ResourceManager.GetString. Each getter passes a key equal to its own property name, together
 * with resourceCulture, and returns the result unchanged. None of these members stores anything,
 * so every read repeats the lookup. The result therefore reflects whatever ResourceManager and
 * resourceCulture hold at the moment of the call. The members are laid out in
 * character-by-character order of their names rather than by the value of their digits, which is
 * why short names such as Horoscope298 and Horoscope3 sit among four-digit ones. Member order has
 * no effect on behaviour.
 */
namespace LorveRia.CommonResources {
    internal partial class ResourceHoroscope {
        
        /// <summary>
        /// The key literal repeats the property name character for character. The compiler does not
        /// check the contents of a string literal. So renaming the property without editing the
        /// literal, or the reverse, still builds, but the getter then requests a different key from
        /// ResourceManager.
        /// </summary>
        internal static string Horoscope2970 {
            get {
                // resourceCulture is read each time the getter runs, not captured once. If code
                // assigns a different culture between two reads of Horoscope2970, the two lookups
                // are made with different cultures and can return different strings.
                return ResourceManager.GetString("Horoscope2970", resourceCulture);
            }
        }
        
        /// <summary>
        /// No getter here caches its result. Reading Horoscope2971 inside a loop repeats the lookup
        /// on every iteration, so a caller that needs the value many times can keep it in a local
        /// variable.
        /// </summary>
        internal static string Horoscope2971 {
            get {
                return ResourceManager.GetString("Horoscope2971", resourceCulture);
            }
        }
        
        internal static string Horoscope2972 {
            get {
                return ResourceManager.GetString("Horoscope2972", resourceCulture);
            }
        }
        
        internal static string Horoscope2973 {
            get {
                // The value from GetString is returned exactly as received, with no null check,
                // trimming or default. Whatever the lookup yields for an absent key reaches the
                // caller unchanged, and the caller has to handle it.
                return ResourceManager.GetString("Horoscope2973", resourceCulture);
            }
        }
        
        /// <summary>
        /// Being internal and static, these properties are read without an instance and only from
        /// code in the same assembly, or in an assembly it grants access to.
        /// </summary>
        internal static string Horoscope2974 {
            get {
                return ResourceManager.GetString("Horoscope2974", resourceCulture);
            }
        }
        
        internal static string Horoscope2975 {
            get {
                return ResourceManager.GetString("Horoscope2975", resourceCulture);
            }
        }
        
        internal static string Horoscope2976 {
            get {
                return ResourceManager.GetString("Horoscope2976", resourceCulture);
            }
        }
        
        internal static string Horoscope2977 {
            get {
                return ResourceManager.GetString("Horoscope2977", resourceCulture);
            }
        }
        
        internal static string Horoscope2978 {
            get {
                return ResourceManager.GetString("Horoscope2978", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope2979 ends the run of keys that share the prefix Horoscope297. The next member
        /// is Horoscope298 because "Horoscope2979" and "Horoscope298" first differ at the twelfth
        /// character, where '7' sorts before '8'.
        /// </summary>
        internal static string Horoscope2979 {
            get {
                return ResourceManager.GetString("Horoscope2979", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope298 is placed before Horoscope2980 because it is a prefix of that name, and a
        /// string that is a prefix of another sorts first. Placing it by the numeric value of its
        /// digits would move it far away, though the code would behave the same either way.
        /// </summary>
        internal static string Horoscope298 {
            get {
                return ResourceManager.GetString("Horoscope298", resourceCulture);
            }
        }
        
        internal static string Horoscope2980 {
            get {
                return ResourceManager.GetString("Horoscope2980", resourceCulture);
            }
        }
        
        internal static string Horoscope2981 {
            get {
                return ResourceManager.GetString("Horoscope2981", resourceCulture);
            }
        }
        
        internal static string Horoscope2982 {
            get {
                return ResourceManager.GetString("Horoscope2982", resourceCulture);
            }
        }
        
        internal static string Horoscope2983 {
            get {
                return ResourceManager.GetString("Horoscope2983", resourceCulture);
            }
        }
        
        internal static string Horoscope2984 {
            get {
                return ResourceManager.GetString("Horoscope2984", resourceCulture);
            }
        }
        
        internal static string Horoscope2985 {
            get {
                return ResourceManager.GetString("Horoscope2985", resourceCulture);
            }
        }
        
        internal static string Horoscope2986 {
            get {
                return ResourceManager.GetString("Horoscope2986", resourceCulture);
            }
        }
        
        internal static string Horoscope2987 {
            get {
                return ResourceManager.GetString("Horoscope2987", resourceCulture);
            }
        }
        
        internal static string Horoscope2988 {
            get {
                return ResourceManager.GetString("Horoscope2988", resourceCulture);
            }
        }
        
        internal static string Horoscope2989 {
            get {
                return ResourceManager.GetString("Horoscope2989", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope299 follows Horoscope2989 because the twelfth characters are '8' and '9'. It
        /// precedes Horoscope2990 because it is a prefix of that name, so it opens the 299x run
        /// just as Horoscope298 opened the 298x run.
        /// </summary>
        internal static string Horoscope299 {
            get {
                return ResourceManager.GetString("Horoscope299", resourceCulture);
            }
        }
        
        internal static string Horoscope2990 {
            get {
                return ResourceManager.GetString("Horoscope2990", resourceCulture);
            }
        }
        
        internal static string Horoscope2991 {
            get {
                return ResourceManager.GetString("Horoscope2991", resourceCulture);
            }
        }
        
        internal static string Horoscope2992 {
            get {
                return ResourceManager.GetString("Horoscope2992", resourceCulture);
            }
        }
        
        internal static string Horoscope2993 {
            get {
                return ResourceManager.GetString("Horoscope2993", resourceCulture);
            }
        }
        
        internal static string Horoscope2994 {
            get {
                return ResourceManager.GetString("Horoscope2994", resourceCulture);
            }
        }
        
        internal static string Horoscope2995 {
            get {
                return ResourceManager.GetString("Horoscope2995", resourceCulture);
            }
        }
        
        internal static string Horoscope2996 {
            get {
                return ResourceManager.GetString("Horoscope2996", resourceCulture);
            }
        }
        
        internal static string Horoscope2997 {
            get {
                return ResourceManager.GetString("Horoscope2997", resourceCulture);
            }
        }
        
        internal static string Horoscope2998 {
            get {
                return ResourceManager.GetString("Horoscope2998", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope2999 is the last name here whose digits begin with 2. Every name from
        /// Horoscope3 onward has '3' as its tenth character, which sorts after '2'.
        /// </summary>
        internal static string Horoscope2999 {
            get {
                return ResourceManager.GetString("Horoscope2999", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope3 is the only one-digit key in this class. It sorts after Horoscope2999 because
        /// of its tenth character, and before Horoscope30 because it is a prefix of that name. That
        /// is why it sits in the middle of the list rather than at its start.
        /// </summary>
        internal static string Horoscope3 {
            get {
                return ResourceManager.GetString("Horoscope3", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope30 lies between Horoscope3, which is its prefix, and Horoscope300, which
        /// extends it by one character. Both placements follow the same prefix-first rule.
        /// </summary>
        internal static string Horoscope30 {
            get {
                return ResourceManager.GetString("Horoscope30", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope300 is itself the prefix of Horoscope3000 through Horoscope3009, so it comes
        /// directly before that run of ten keys.
        /// </summary>
        internal static string Horoscope300 {
            get {
                return ResourceManager.GetString("Horoscope300", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope3000 starts ten consecutive keys, 3000 through 3009. All of them share the
        /// twelve-character prefix Horoscope300 and are ordered by their final digit alone.
        /// </summary>
        internal static string Horoscope3000 {
            get {
                return ResourceManager.GetString("Horoscope3000", resourceCulture);
            }
        }
        
        internal static string Horoscope3001 {
            get {
                return ResourceManager.GetString("Horoscope3001", resourceCulture);
            }
        }
        
        internal static string Horoscope3002 {
            get {
                return ResourceManager.GetString("Horoscope3002", resourceCulture);
            }
        }
        
        internal static string Horoscope3003 {
            get {
                return ResourceManager.GetString("Horoscope3003", resourceCulture);
            }
        }
        
        internal static string Horoscope3004 {
            get {
                return ResourceManager.GetString("Horoscope3004", resourceCulture);
            }
        }
        
        internal static string Horoscope3005 {
            get {
                return ResourceManager.GetString("Horoscope3005", resourceCulture);
            }
        }
        
        internal static string Horoscope3006 {
            get {
                return ResourceManager.GetString("Horoscope3006", resourceCulture);
            }
        }
        
        internal static string Horoscope3007 {
            get {
                return ResourceManager.GetString("Horoscope3007", resourceCulture);
            }
        }
        
        internal static string Horoscope3008 {
            get {
                return ResourceManager.GetString("Horoscope3008", resourceCulture);
            }
        }
        
        internal static string Horoscope3009 {
            get {
                return ResourceManager.GetString("Horoscope3009", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope301 comes after Horoscope3009 because, comparing "Horoscope3009" with
        /// "Horoscope301", the first difference is at the twelfth character, where '0' sorts before
        /// '1'.
        /// </summary>
        internal static string Horoscope301 {
            get {
                return ResourceManager.GetString("Horoscope301", resourceCulture);
            }
        }
        
        internal static string Horoscope3010 {
            get {
                return ResourceManager.GetString("Horoscope3010", resourceCulture);
            }
        }
        
        internal static string Horoscope3011 {
            get {
                return ResourceManager.GetString("Horoscope3011", resourceCulture);
            }
        }
        
        internal static string Horoscope3012 {
            get {
                return ResourceManager.GetString("Horoscope3012", resourceCulture);
            }
        }
        
        internal static string Horoscope3013 {
            get {
                return ResourceManager.GetString("Horoscope3013", resourceCulture);
            }
        }
        
        internal static string Horoscope3014 {
            get {
                return ResourceManager.GetString("Horoscope3014", resourceCulture);
            }
        }
        
        internal static string Horoscope3015 {
            get {
                return ResourceManager.GetString("Horoscope3015", resourceCulture);
            }
        }
        
        internal static string Horoscope3016 {
            get {
                return ResourceManager.GetString("Horoscope3016", resourceCulture);
            }
        }
        
        internal static string Horoscope3017 {
            get {
                return ResourceManager.GetString("Horoscope3017", resourceCulture);
            }
        }
        
        internal static string Horoscope3018 {
            get {
                return ResourceManager.GetString("Horoscope3018", resourceCulture);
            }
        }
        
        internal static string Horoscope3019 {
            get {
                return ResourceManager.GetString("Horoscope3019", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope302 repeats the layout of Horoscope301. Each three-digit key from Horoscope301
        /// through Horoscope309 stands just before the ten four-digit keys that extend it by one
        /// digit, so new entries belong directly after the shorter key they extend.
        /// </summary>
        internal static string Horoscope302 {
            get {
                return ResourceManager.GetString("Horoscope302", resourceCulture);
            }
        }
        
        internal static string Horoscope3020 {
            get {
                return ResourceManager.GetString("Horoscope3020", resourceCulture);
            }
        }
        
        internal static string Horoscope3021 {
            get {
                return ResourceManager.GetString("Horoscope3021", resourceCulture);
            }
        }
        
        internal static string Horoscope3022 {
            get {
                return ResourceManager.GetString("Horoscope3022", resourceCulture);
            }
        }
        
        internal static string Horoscope3023 {
            get {
                return ResourceManager.GetString("Horoscope3023", resourceCulture);
            }
        }
        
        internal static string Horoscope3024 {
            get {
                return ResourceManager.GetString("Horoscope3024", resourceCulture);
            }
        }
        
        internal static string Horoscope3025 {
            get {
                return ResourceManager.GetString("Horoscope3025", resourceCulture);
            }
        }
        
        internal static string Horoscope3026 {
            get {
                return ResourceManager.GetString("Horoscope3026", resourceCulture);
            }
        }
        
        internal static string Horoscope3027 {
            get {
                return ResourceManager.GetString("Horoscope3027", resourceCulture);
            }
        }
        
        internal static string Horoscope3028 {
            get {
                return ResourceManager.GetString("Horoscope3028", resourceCulture);
            }
        }
        
        internal static string Horoscope3029 {
            get {
                return ResourceManager.GetString("Horoscope3029", resourceCulture);
            }
        }
        
        internal static string Horoscope303 {
            get {
                return ResourceManager.GetString("Horoscope303", resourceCulture);
            }
        }
        
        internal static string Horoscope3030 {
            get {
                return ResourceManager.GetString("Horoscope3030", resourceCulture);
            }
        }
        
        internal static string Horoscope3031 {
            get {
                return ResourceManager.GetString("Horoscope3031", resourceCulture);
            }
        }
        
        internal static string Horoscope3032 {
            get {
                return ResourceManager.GetString("Horoscope3032", resourceCulture);
            }
        }
        
        internal static string Horoscope3033 {
            get {
                return ResourceManager.GetString("Horoscope3033", resourceCulture);
            }
        }
        
        internal static string Horoscope3034 {
            get {
                return ResourceManager.GetString("Horoscope3034", resourceCulture);
            }
        }
        
        internal static string Horoscope3035 {
            get {
                return ResourceManager.GetString("Horoscope3035", resourceCulture);
            }
        }
        
        internal static string Horoscope3036 {
            get {
                return ResourceManager.GetString("Horoscope3036", resourceCulture);
            }
        }
        
        internal static string Horoscope3037 {
            get {
                return ResourceManager.GetString("Horoscope3037", resourceCulture);
            }
        }
        
        internal static string Horoscope3038 {
            get {
                return ResourceManager.GetString("Horoscope3038", resourceCulture);
            }
        }
        
        internal static string Horoscope3039 {
            get {
                return ResourceManager.GetString("Horoscope3039", resourceCulture);
            }
        }
        
        internal static string Horoscope304 {
            get {
                return ResourceManager.GetString("Horoscope304", resourceCulture);
            }
        }
        
        internal static string Horoscope3040 {
            get {
                return ResourceManager.GetString("Horoscope3040", resourceCulture);
            }
        }
        
        internal static string Horoscope3041 {
            get {
                return ResourceManager.GetString("Horoscope3041", resourceCulture);
            }
        }
        
        internal static string Horoscope3042 {
            get {
                return ResourceManager.GetString("Horoscope3042", resourceCulture);
            }
        }
        
        internal static string Horoscope3043 {
            get {
                return ResourceManager.GetString("Horoscope3043", resourceCulture);
            }
        }
        
        internal static string Horoscope3044 {
            get {
                return ResourceManager.GetString("Horoscope3044", resourceCulture);
            }
        }
        
        internal static string Horoscope3045 {
            get {
                return ResourceManager.GetString("Horoscope3045", resourceCulture);
            }
        }
        
        internal static string Horoscope3046 {
            get {
                return ResourceManager.GetString("Horoscope3046", resourceCulture);
            }
        }
        
        internal static string Horoscope3047 {
            get {
                return ResourceManager.GetString("Horoscope3047", resourceCulture);
            }
        }
        
        internal static string Horoscope3048 {
            get {
                return ResourceManager.GetString("Horoscope3048", resourceCulture);
            }
        }
        
        internal static string Horoscope3049 {
            get {
                return ResourceManager.GetString("Horoscope3049", resourceCulture);
            }
        }
        
        internal static string Horoscope305 {
            get {
                return ResourceManager.GetString("Horoscope305", resourceCulture);
            }
        }
        
        internal static string Horoscope3050 {
            get {
                return ResourceManager.GetString("Horoscope3050", resourceCulture);
            }
        }
        
        internal static string Horoscope3051 {
            get {
                return ResourceManager.GetString("Horoscope3051", resourceCulture);
            }
        }
        
        internal static string Horoscope3052 {
            get {
                return ResourceManager.GetString("Horoscope3052", resourceCulture);
            }
        }
        
        internal static string Horoscope3053 {
            get {
                return ResourceManager.GetString("Horoscope3053", resourceCulture);
            }
        }
        
        internal static string Horoscope3054 {
            get {
                return ResourceManager.GetString("Horoscope3054", resourceCulture);
            }
        }
        
        internal static string Horoscope3055 {
            get {
                return ResourceManager.GetString("Horoscope3055", resourceCulture);
            }
        }
        
        internal static string Horoscope3056 {
            get {
                return ResourceManager.GetString("Horoscope3056", resourceCulture);
            }
        }
        
        internal static string Horoscope3057 {
            get {
                return ResourceManager.GetString("Horoscope3057", resourceCulture);
            }
        }
        
        internal static string Horoscope3058 {
            get {
                return ResourceManager.GetString("Horoscope3058", resourceCulture);
            }
        }
        
        internal static string Horoscope3059 {
            get {
                return ResourceManager.GetString("Horoscope3059", resourceCulture);
            }
        }
        
        internal static string Horoscope306 {
            get {
                return ResourceManager.GetString("Horoscope306", resourceCulture);
            }
        }
        
        internal static string Horoscope3060 {
            get {
                return ResourceManager.GetString("Horoscope3060", resourceCulture);
            }
        }
        
        internal static string Horoscope3061 {
            get {
                return ResourceManager.GetString("Horoscope3061", resourceCulture);
            }
        }
        
        internal static string Horoscope3062 {
            get {
                return ResourceManager.GetString("Horoscope3062", resourceCulture);
            }
        }
        
        internal static string Horoscope3063 {
            get {
                return ResourceManager.GetString("Horoscope3063", resourceCulture);
            }
        }
        
        internal static string Horoscope3064 {
            get {
                return ResourceManager.GetString("Horoscope3064", resourceCulture);
            }
        }
        
        internal static string Horoscope3065 {
            get {
                return ResourceManager.GetString("Horoscope3065", resourceCulture);
            }
        }
        
        internal static string Horoscope3066 {
            get {
                return ResourceManager.GetString("Horoscope3066", resourceCulture);
            }
        }
        
        internal static string Horoscope3067 {
            get {
                return ResourceManager.GetString("Horoscope3067", resourceCulture);
            }
        }
        
        internal static string Horoscope3068 {
            get {
                return ResourceManager.GetString("Horoscope3068", resourceCulture);
            }
        }
        
        internal static string Horoscope3069 {
            get {
                return ResourceManager.GetString("Horoscope3069", resourceCulture);
            }
        }
        
        internal static string Horoscope307 {
            get {
                return ResourceManager.GetString("Horoscope307", resourceCulture);
            }
        }
        
        internal static string Horoscope3070 {
            get {
                return ResourceManager.GetString("Horoscope3070", resourceCulture);
            }
        }
        
        internal static string Horoscope3071 {
            get {
                return ResourceManager.GetString("Horoscope3071", resourceCulture);
            }
        }
        
        internal static string Horoscope3072 {
            get {
                return ResourceManager.GetString("Horoscope3072", resourceCulture);
            }
        }
        
        internal static string Horoscope3073 {
            get {
                return ResourceManager.GetString("Horoscope3073", resourceCulture);
            }
        }
        
        internal static string Horoscope3074 {
            get {
                return ResourceManager.GetString("Horoscope3074", resourceCulture);
            }
        }
        
        internal static string Horoscope3075 {
            get {
                return ResourceManager.GetString("Horoscope3075", resourceCulture);
            }
        }
        
        internal static string Horoscope3076 {
            get {
                return ResourceManager.GetString("Horoscope3076", resourceCulture);
            }
        }
        
        internal static string Horoscope3077 {
            get {
                return ResourceManager.GetString("Horoscope3077", resourceCulture);
            }
        }
        
        internal static string Horoscope3078 {
            get {
                return ResourceManager.GetString("Horoscope3078", resourceCulture);
            }
        }
        
        internal static string Horoscope3079 {
            get {
                return ResourceManager.GetString("Horoscope3079", resourceCulture);
            }
        }
        
        internal static string Horoscope308 {
            get {
                return ResourceManager.GetString("Horoscope308", resourceCulture);
            }
        }
        
        internal static string Horoscope3080 {
            get {
                return ResourceManager.GetString("Horoscope3080", resourceCulture);
            }
        }
        
        internal static string Horoscope3081 {
            get {
                return ResourceManager.GetString("Horoscope3081", resourceCulture);
            }
        }
        
        internal static string Horoscope3082 {
            get {
                return ResourceManager.GetString("Horoscope3082", resourceCulture);
            }
        }
        
        internal static string Horoscope3083 {
            get {
                return ResourceManager.GetString("Horoscope3083", resourceCulture);
            }
        }
        
        internal static string Horoscope3084 {
            get {
                return ResourceManager.GetString("Horoscope3084", resourceCulture);
            }
        }
        
        internal static string Horoscope3085 {
            get {
                return ResourceManager.GetString("Horoscope3085", resourceCulture);
            }
        }
        
        internal static string Horoscope3086 {
            get {
                return ResourceManager.GetString("Horoscope3086", resourceCulture);
            }
        }
        
        internal static string Horoscope3087 {
            get {
                return ResourceManager.GetString("Horoscope3087", resourceCulture);
            }
        }
        
        internal static string Horoscope3088 {
            get {
                return ResourceManager.GetString("Horoscope3088", resourceCulture);
            }
        }
        
        internal static string Horoscope3089 {
            get {
                return ResourceManager.GetString("Horoscope3089", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope309 opens the run Horoscope3090 through Horoscope3099. After Horoscope3099 the
        /// order moves to a name with fewer digits, Horoscope31.
        /// </summary>
        internal static string Horoscope309 {
            get {
                return ResourceManager.GetString("Horoscope309", resourceCulture);
            }
        }
        
        internal static string Horoscope3090 {
            get {
                return ResourceManager.GetString("Horoscope3090", resourceCulture);
            }
        }
        
        internal static string Horoscope3091 {
            get {
                return ResourceManager.GetString("Horoscope3091", resourceCulture);
            }
        }
        
        internal static string Horoscope3092 {
            get {
                return ResourceManager.GetString("Horoscope3092", resourceCulture);
            }
        }
        
        internal static string Horoscope3093 {
            get {
                return ResourceManager.GetString("Horoscope3093", resourceCulture);
            }
        }
        
        internal static string Horoscope3094 {
            get {
                return ResourceManager.GetString("Horoscope3094", resourceCulture);
            }
        }
        
        internal static string Horoscope3095 {
            get {
                return ResourceManager.GetString("Horoscope3095", resourceCulture);
            }
        }
        
        internal static string Horoscope3096 {
            get {
                return ResourceManager.GetString("Horoscope3096", resourceCulture);
            }
        }
        
        internal static string Horoscope3097 {
            get {
                return ResourceManager.GetString("Horoscope3097", resourceCulture);
            }
        }
        
        internal static string Horoscope3098 {
            get {
                return ResourceManager.GetString("Horoscope3098", resourceCulture);
            }
        }
        
        internal static string Horoscope3099 {
            get {
                return ResourceManager.GetString("Horoscope3099", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope31 follows Horoscope3099 because the two names first differ at the eleventh
        /// character, where '0' sorts before '1'. The four-character suffix 3099 therefore still
        /// comes before the two-character suffix 31.
        /// </summary>
        internal static string Horoscope31 {
            get {
                return ResourceManager.GetString("Horoscope31", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope310 sorts after Horoscope31, its prefix, and before Horoscope3100. This repeats
        /// the placement of Horoscope300 against Horoscope30 and Horoscope3000.
        /// </summary>
        internal static string Horoscope310 {
            get {
                return ResourceManager.GetString("Horoscope310", resourceCulture);
            }
        }
        
        internal static string Horoscope3100 {
            get {
                return ResourceManager.GetString("Horoscope3100", resourceCulture);
            }
        }
        
        internal static string Horoscope3101 {
            get {
                return ResourceManager.GetString("Horoscope3101", resourceCulture);
            }
        }
        
        internal static string Horoscope3102 {
            get {
                return ResourceManager.GetString("Horoscope3102", resourceCulture);
            }
        }
        
        internal static string Horoscope3103 {
            get {
                return ResourceManager.GetString("Horoscope3103", resourceCulture);
            }
        }
        
        internal static string Horoscope3104 {
            get {
                return ResourceManager.GetString("Horoscope3104", resourceCulture);
            }
        }
        
        internal static string Horoscope3105 {
            get {
                return ResourceManager.GetString("Horoscope3105", resourceCulture);
            }
        }
        
        internal static string Horoscope3106 {
            get {
                return ResourceManager.GetString("Horoscope3106", resourceCulture);
            }
        }
        
        internal static string Horoscope3107 {
            get {
                return ResourceManager.GetString("Horoscope3107", resourceCulture);
            }
        }
        
        internal static string Horoscope3108 {
            get {
                return ResourceManager.GetString("Horoscope3108", resourceCulture);
            }
        }
        
        internal static string Horoscope3109 {
            get {
                return ResourceManager.GetString("Horoscope3109", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope311 comes after Horoscope3109 because '0' sorts before '1' at the twelfth
        /// character. This is the same comparison that placed Horoscope301 after Horoscope3009.
        /// </summary>
        internal static string Horoscope311 {
            get {
                return ResourceManager.GetString("Horoscope311", resourceCulture);
            }
        }
        
        internal static string Horoscope3110 {
            get {
                return ResourceManager.GetString("Horoscope3110", resourceCulture);
            }
        }
        
        internal static string Horoscope3111 {
            get {
                return ResourceManager.GetString("Horoscope3111", resourceCulture);
            }
        }
        
        internal static string Horoscope3112 {
            get {
                return ResourceManager.GetString("Horoscope3112", resourceCulture);
            }
        }
        
        internal static string Horoscope3113 {
            get {
                return ResourceManager.GetString("Horoscope3113", resourceCulture);
            }
        }
        
        internal static string Horoscope3114 {
            get {
                return ResourceManager.GetString("Horoscope3114", resourceCulture);
            }
        }
        
        internal static string Horoscope3115 {
            get {
                return ResourceManager.GetString("Horoscope3115", resourceCulture);
            }
        }
        
        internal static string Horoscope3116 {
            get {
                return ResourceManager.GetString("Horoscope3116", resourceCulture);
            }
        }
        
        internal static string Horoscope3117 {
            get {
                return ResourceManager.GetString("Horoscope3117", resourceCulture);
            }
        }
        
        internal static string Horoscope3118 {
            get {
                return ResourceManager.GetString("Horoscope3118", resourceCulture);
            }
        }
        
        internal static string Horoscope3119 {
            get {
                return ResourceManager.GetString("Horoscope3119", resourceCulture);
            }
        }
        
        internal static string Horoscope312 {
            get {
                return ResourceManager.GetString("Horoscope312", resourceCulture);
            }
        }
        
        internal static string Horoscope3120 {
            get {
                return ResourceManager.GetString("Horoscope3120", resourceCulture);
            }
        }
        
        internal static string Horoscope3121 {
            get {
                return ResourceManager.GetString("Horoscope3121", resourceCulture);
            }
        }
        
        internal static string Horoscope3122 {
            get {
                return ResourceManager.GetString("Horoscope3122", resourceCulture);
            }
        }
        
        internal static string Horoscope3123 {
            get {
                return ResourceManager.GetString("Horoscope3123", resourceCulture);
            }
        }
        
        internal static string Horoscope3124 {
            get {
                return ResourceManager.GetString("Horoscope3124", resourceCulture);
            }
        }
        
        internal static string Horoscope3125 {
            get {
                return ResourceManager.GetString("Horoscope3125", resourceCulture);
            }
        }
        
        internal static string Horoscope3126 {
            get {
                return ResourceManager.GetString("Horoscope3126", resourceCulture);
            }
        }
        
        internal static string Horoscope3127 {
            get {
                return ResourceManager.GetString("Horoscope3127", resourceCulture);
            }
        }
        
        internal static string Horoscope3128 {
            get {
                return ResourceManager.GetString("Horoscope3128", resourceCulture);
            }
        }
        
        internal static string Horoscope3129 {
            get {
                return ResourceManager.GetString("Horoscope3129", resourceCulture);
            }
        }
        
        internal static string Horoscope313 {
            get {
                return ResourceManager.GetString("Horoscope313", resourceCulture);
            }
        }
        
        internal static string Horoscope3130 {
            get {
                return ResourceManager.GetString("Horoscope3130", resourceCulture);
            }
        }
        
        internal static string Horoscope3131 {
            get {
                return ResourceManager.GetString("Horoscope3131", resourceCulture);
            }
        }
        
        internal static string Horoscope3132 {
            get {
                return ResourceManager.GetString("Horoscope3132", resourceCulture);
            }
        }
        
        internal static string Horoscope3133 {
            get {
                return ResourceManager.GetString("Horoscope3133", resourceCulture);
            }
        }
        
        internal static string Horoscope3134 {
            get {
                return ResourceManager.GetString("Horoscope3134", resourceCulture);
            }
        }
        
        internal static string Horoscope3135 {
            get {
                return ResourceManager.GetString("Horoscope3135", resourceCulture);
            }
        }
        
        internal static string Horoscope3136 {
            get {
                return ResourceManager.GetString("Horoscope3136", resourceCulture);
            }
        }
        
        internal static string Horoscope3137 {
            get {
                return ResourceManager.GetString("Horoscope3137", resourceCulture);
            }
        }
        
        internal static string Horoscope3138 {
            get {
                return ResourceManager.GetString("Horoscope3138", resourceCulture);
            }
        }
        
        internal static string Horoscope3139 {
            get {
                return ResourceManager.GetString("Horoscope3139", resourceCulture);
            }
        }
        
        internal static string Horoscope314 {
            get {
                return ResourceManager.GetString("Horoscope314", resourceCulture);
            }
        }
        
        internal static string Horoscope3140 {
            get {
                return ResourceManager.GetString("Horoscope3140", resourceCulture);
            }
        }
        
        internal static string Horoscope3141 {
            get {
                return ResourceManager.GetString("Horoscope3141", resourceCulture);
            }
        }
        
        internal static string Horoscope3142 {
            get {
                return ResourceManager.GetString("Horoscope3142", resourceCulture);
            }
        }
        
        internal static string Horoscope3143 {
            get {
                return ResourceManager.GetString("Horoscope3143", resourceCulture);
            }
        }
        
        internal static string Horoscope3144 {
            get {
                return ResourceManager.GetString("Horoscope3144", resourceCulture);
            }
        }
        
        internal static string Horoscope3145 {
            get {
                return ResourceManager.GetString("Horoscope3145", resourceCulture);
            }
        }
        
        internal static string Horoscope3146 {
            get {
                return ResourceManager.GetString("Horoscope3146", resourceCulture);
            }
        }
        
        internal static string Horoscope3147 {
            get {
                return ResourceManager.GetString("Horoscope3147", resourceCulture);
            }
        }
        
        internal static string Horoscope3148 {
            get {
                return ResourceManager.GetString("Horoscope3148", resourceCulture);
            }
        }
        
        internal static string Horoscope3149 {
            get {
                return ResourceManager.GetString("Horoscope3149", resourceCulture);
            }
        }
        
        internal static string Horoscope315 {
            get {
                return ResourceManager.GetString("Horoscope315", resourceCulture);
            }
        }
        
        internal static string Horoscope3150 {
            get {
                return ResourceManager.GetString("Horoscope3150", resourceCulture);
            }
        }
        
        internal static string Horoscope3151 {
            get {
                return ResourceManager.GetString("Horoscope3151", resourceCulture);
            }
        }
        
        internal static string Horoscope3152 {
            get {
                return ResourceManager.GetString("Horoscope3152", resourceCulture);
            }
        }
        
        internal static string Horoscope3153 {
            get {
                return ResourceManager.GetString("Horoscope3153", resourceCulture);
            }
        }
        
        internal static string Horoscope3154 {
            get {
                return ResourceManager.GetString("Horoscope3154", resourceCulture);
            }
        }
        
        internal static string Horoscope3155 {
            get {
                return ResourceManager.GetString("Horoscope3155", resourceCulture);
            }
        }
        
        internal static string Horoscope3156 {
            get {
                return ResourceManager.GetString("Horoscope3156", resourceCulture);
            }
        }
        
        internal static string Horoscope3157 {
            get {
                return ResourceManager.GetString("Horoscope3157", resourceCulture);
            }
        }
        
        internal static string Horoscope3158 {
            get {
                return ResourceManager.GetString("Horoscope3158", resourceCulture);
            }
        }
        
        internal static string Horoscope3159 {
            get {
                return ResourceManager.GetString("Horoscope3159", resourceCulture);
            }
        }
        
        internal static string Horoscope316 {
            get {
                return ResourceManager.GetString("Horoscope316", resourceCulture);
            }
        }
        
        internal static string Horoscope3160 {
            get {
                return ResourceManager.GetString("Horoscope3160", resourceCulture);
            }
        }
        
        internal static string Horoscope3161 {
            get {
                return ResourceManager.GetString("Horoscope3161", resourceCulture);
            }
        }
        
        internal static string Horoscope3162 {
            get {
                return ResourceManager.GetString("Horoscope3162", resourceCulture);
            }
        }
        
        internal static string Horoscope3163 {
            get {
                return ResourceManager.GetString("Horoscope3163", resourceCulture);
            }
        }
        
        internal static string Horoscope3164 {
            get {
                return ResourceManager.GetString("Horoscope3164", resourceCulture);
            }
        }
        
        internal static string Horoscope3165 {
            get {
                return ResourceManager.GetString("Horoscope3165", resourceCulture);
            }
        }
        
        internal static string Horoscope3166 {
            get {
                return ResourceManager.GetString("Horoscope3166", resourceCulture);
            }
        }
        
        internal static string Horoscope3167 {
            get {
                return ResourceManager.GetString("Horoscope3167", resourceCulture);
            }
        }
        
        internal static string Horoscope3168 {
            get {
                return ResourceManager.GetString("Horoscope3168", resourceCulture);
            }
        }
        
        internal static string Horoscope3169 {
            get {
                return ResourceManager.GetString("Horoscope3169", resourceCulture);
            }
        }
        
        internal static string Horoscope317 {
            get {
                return ResourceManager.GetString("Horoscope317", resourceCulture);
            }
        }
        
        internal static string Horoscope3170 {
            get {
                return ResourceManager.GetString("Horoscope3170", resourceCulture);
            }
        }
        
        internal static string Horoscope3171 {
            get {
                return ResourceManager.GetString("Horoscope3171", resourceCulture);
            }
        }
        
        internal static string Horoscope3172 {
            get {
                return ResourceManager.GetString("Horoscope3172", resourceCulture);
            }
        }
        
        internal static string Horoscope3173 {
            get {
                return ResourceManager.GetString("Horoscope3173", resourceCulture);
            }
        }
        
        internal static string Horoscope3174 {
            get {
                return ResourceManager.GetString("Horoscope3174", resourceCulture);
            }
        }
        
        internal static string Horoscope3175 {
            get {
                return ResourceManager.GetString("Horoscope3175", resourceCulture);
            }
        }
        
        internal static string Horoscope3176 {
            get {
                return ResourceManager.GetString("Horoscope3176", resourceCulture);
            }
        }
        
        internal static string Horoscope3177 {
            get {
                return ResourceManager.GetString("Horoscope3177", resourceCulture);
            }
        }
        
        internal static string Horoscope3178 {
            get {
                return ResourceManager.GetString("Horoscope3178", resourceCulture);
            }
        }
        
        internal static string Horoscope3179 {
            get {
                return ResourceManager.GetString("Horoscope3179", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope318 is the last three-digit key here. The run Horoscope3180 through
        /// Horoscope3189 that follows it closes the class.
        /// </summary>
        internal static string Horoscope318 {
            get {
                return ResourceManager.GetString("Horoscope318", resourceCulture);
            }
        }
        
        internal static string Horoscope3180 {
            get {
                return ResourceManager.GetString("Horoscope3180", resourceCulture);
            }
        }
        
        internal static string Horoscope3181 {
            get {
                return ResourceManager.GetString("Horoscope3181", resourceCulture);
            }
        }
        
        internal static string Horoscope3182 {
            get {
                return ResourceManager.GetString("Horoscope3182", resourceCulture);
            }
        }
        
        internal static string Horoscope3183 {
            get {
                return ResourceManager.GetString("Horoscope3183", resourceCulture);
            }
        }
        
        internal static string Horoscope3184 {
            get {
                return ResourceManager.GetString("Horoscope3184", resourceCulture);
            }
        }
        
        internal static string Horoscope3185 {
            get {
                return ResourceManager.GetString("Horoscope3185", resourceCulture);
            }
        }
        
        internal static string Horoscope3186 {
            get {
                return ResourceManager.GetString("Horoscope3186", resourceCulture);
            }
        }
        
        internal static string Horoscope3187 {
            get {
                return ResourceManager.GetString("Horoscope3187", resourceCulture);
            }
        }
        
        internal static string Horoscope3188 {
            get {
                return ResourceManager.GetString("Horoscope3188", resourceCulture);
            }
        }
        
        /// <summary>
        /// Horoscope3189 is the final accessor before the class body closes. A key such as
        /// Horoscope319 would sort after it, since the twelfth characters are '8' and '9', so such
        /// an entry would go below this one to keep the layout.
        /// </summary>
        internal static string Horoscope3189 {
            get {
                return ResourceManager.GetString("Horoscope3189", resourceCulture);
            }
        }
    }
}
