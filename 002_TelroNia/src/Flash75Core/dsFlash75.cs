using System;
using System.Data;
using System.IO;
using TelroNia;

namespace Flash75Core
{
    /// <summary>
    /// Data set of the pause table. The pause file is the table written as DataSet XML, a
    /// dtPause element for each row:
    /// &lt;dsFlash75&gt;&lt;dtPause&gt;&lt;BaseLayer&gt;10&lt;/BaseLayer&gt;&lt;Interval&gt;5&lt;/Interval&gt;&lt;/dtPause&gt;&lt;/dsFlash75&gt;
    /// </summary>
    internal class dsFlash75 : DataSet
    {
        private const string PAUSE_FILE = "Pause.xml";

        public dsFlash75()
        {
            this.DataSetName = "dsFlash75";
            this.Tables.Add(new dtPauseDataTable());
        }

        internal class dtPauseDataTable : TypedTableBase<dtPauseRow>
        {
            public dtPauseDataTable()
            {
                this.TableName = "dtPause";
                this.Columns.Add("BaseLayer", typeof(int));
                this.Columns.Add("Interval", typeof(int));
            }

            protected override Type GetRowType()
            {
                return typeof(dtPauseRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new dtPauseRow(builder);
            }
        }

        internal class dtPauseRow : DataRow
        {
            internal dtPauseRow(DataRowBuilder rb) : base(rb)
            {
            }

            public int BaseLayer
            {
                get { return (int)this["BaseLayer"]; }
                set { this["BaseLayer"] = value; }
            }

            public int Interval
            {
                get { return (int)this["Interval"]; }
                set { this["Interval"] = value; }
            }
        }

        /// <summary>
        /// Fills the table from the pause file in the FPTB folder. A missing file gives no rows and
        /// true; an unreadable one gives false. The flag is passed as false at the only call and
        /// is not used.
        /// </summary>
        internal static bool FillByPauseFile(ref dtPauseDataTable table, bool flag)
        {
            string path;
            Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out path);
            path = path + PAUSE_FILE;
            if (!File.Exists(path)) return true;
            try
            {
                dsFlash75 ds = new dsFlash75();
                ds.ReadXml(path, XmlReadMode.IgnoreSchema);
                table = (dtPauseDataTable)ds.Tables["dtPause"];
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
