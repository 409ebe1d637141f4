/*
 * Holds display data for one disk: a name, total size and available space as doubles, a warning
 * flag and an SSD flag, each behind a plain get/set property.
 */
namespace Dragon_Center.Controls.TuneMgr
{
    class Disk_Info
    {
        /// <summary>
        /// isSSD starts true, so a disk counts as an SSD until a caller sets it false; warn starts
        /// false.
        /// </summary>
        bool warn, isSSD = true;
        string disk_Name;
        double available, diskSize;

        public bool Warn
        {
            get { return warn; }
            set { warn = value; }
        }

        public string Disk_Name
        {
            get { return disk_Name; }
            set { disk_Name = value; }
        }

        public double Available
        {
            get { return available; }
            set { available = value; }
        }

        public double DiskSize
        {
            get { return diskSize; }
            set { diskSize = value; }
        }

        public bool IsSSD
        {
            get { return isSSD; }
            set { isSSD = value; }
        }
    }
}
