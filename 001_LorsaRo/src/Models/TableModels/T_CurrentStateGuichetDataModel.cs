/*
 * Current state of a guichet for a user: an int state, info text, and insert and update dates.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_CurrentStateGuichetDataModel
    {
        public int IDFGuichet { get; set; }
        public int IDFUser { get; set; }
        public int State { get; set; }
        public string Info { get; set; }
        public DateTime InsertDate { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
