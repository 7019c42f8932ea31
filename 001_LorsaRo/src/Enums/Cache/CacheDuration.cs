/*
 * Named cache durations; the comments count them in seconds, as OneHourCache 3600 and OneDay 86400
 * = 3600 × 24, while Nocache uses -1 instead of a duration.
 */
namespace LorsaRo.Enums.Cache
{
    public enum CacheDuration
    {
        Nocache = -1,
        VeryShortCache = 2, // pour les statistiques 2 sec seulement
        DefaultDS = 30, // DS= DeviceSchedule
        ShortCache = 60,
        StatsCache = 75,
        MediumCache = 120,
        DefaultCache = 200,
        LongCache = 480,
        TenMinutesCache = 600,
        VeryLongCache = 960,
        OneHourCache = 3600, // 3600*1 =1heure
        TwoHourCache = 7200, // 3600*2
        ThreeHourCache = 10200,
        OneDay = 86400 // 3600 * 24
    }
}
