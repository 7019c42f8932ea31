/*
 * Records a guichet state for a user with info and an update date, but no insert date.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_EventStateGuichetDataModel
    {
        public int IDFGuichet { get; set; }
        public int IDFUser { get; set; }
        public int State { get; set; }
        public string Info { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
