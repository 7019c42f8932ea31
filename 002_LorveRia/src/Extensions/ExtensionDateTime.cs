/*
 * Adds a DateTime extension method that forwards the value and both time zone IDs to
 * TimeZoneController.ConvertDt.
 */
using System;
using LorveRia.Controller;

namespace LorveRia.Extensions
{
  public static class ExtensionDateTime
  {
    public static DateTime ConvertFrom_1_TZ_To_Another(this DateTime d, string tz_src_ID, string tz_dest_ID)
    {
      return TimeZoneController.ConvertDt(d, tz_src_ID, tz_dest_ID);
    }
  }
}
