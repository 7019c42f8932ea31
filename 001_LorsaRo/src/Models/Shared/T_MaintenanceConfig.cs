/*
 * Maps a MaintenanceConfig XML document to objects. WeeklyDay and DailyTime are read as text and
 * EnableAlertJobs as a nullable bool, and the XmlIgnore properties turn them into usable values
 * with fixed fallbacks. MinuteJob, DailyJob and WeeklyJob each hold a list of Job entries read
 * from repeated job elements, each with a value attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;

namespace LorsaRo.Models.Shared
{
    [XmlRoot("MaintenanceConfig")]
    public sealed class MaintenanceConfig
    {
        [XmlElement("WeeklyDay")]
        public string WeeklyDay { get; set; }

        /// <summary>
        /// A null or unparsable WeeklyDay falls back to Sunday. The match is case-sensitive, so
        /// "Monday" parses but "monday" gives Sunday.
        /// </summary>
        [XmlIgnore]
        public DayOfWeek DowWeeklyDay =>
            Enum.TryParse(WeeklyDay, out DayOfWeek d) ? d : DayOfWeek.Sunday;

        [XmlElement("DailyTime")]
        public string DailyTime { get; set; }

        /// <summary>
        /// Expects the hh:mm shape, so "23:15" gives 23 hours 15 minutes; a null value or any other
        /// shape gives 05:30.
        /// </summary>
        [XmlIgnore]
        public TimeSpan DailyTimeParsed =>
            TimeSpan.TryParseExact(DailyTime, @"hh\:mm", CultureInfo.InvariantCulture, out TimeSpan t)
            ? t : new TimeSpan(5, 30, 0);

        [XmlElement("ZipArchivesPath")]
        public string ZipArchivesPath { get; set; }

        [XmlElement("JobLogPath")]
        public string JobLogPath { get; set; }

        // Nullable so a config that omits the element keeps Alert jobs ON rather than silently losing them after an upgrade.
        [XmlElement("EnableAlertJobs")]
        public bool? EnableAlertJobsRaw { get; set; }

        [XmlIgnore]
        public bool EnableAlertJobs => EnableAlertJobsRaw ?? true;

        [XmlElement("MinuteJob")]
        public JobConfig MinuteJob { get; set; }

        [XmlElement("DailyJob")]
        public JobConfig DailyJob { get; set; }

        [XmlElement("WeeklyJob")]
        public JobConfig WeeklyJob { get; set; }
    }

    public sealed class JobConfig
    {
        [XmlElement("job")]
        public List<Job> Jobs { get; set; } = new List<Job>();
    }

    public sealed class Job
    {
        [XmlAttribute("value")]
        public string Value { get; set; }
    }
}
