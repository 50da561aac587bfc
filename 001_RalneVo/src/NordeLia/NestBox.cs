/*
 * Holds one record of six plain fields with two resets: one zeroes every field, and the other
 * copies each field from another instance without any range checks. ToString always lists ID and
 * the three doubles, and adds the flag and the count only when they are set.
 */
namespace NordeLia
{
    using RalneVo.ClassCommon;

    public struct NestBox
    {
        public int ID;
        public double X;
        public double Y;
        public double A;
        public bool InIsle;
        public int CountSlave;
        public void Initialize()
        {
            this.ID = 0;
            this.X = 0.0;
            this.Y = 0.0;
            this.A = 0.0;
            this.InIsle = false;
            this.CountSlave = 0;
        }

        /// <summary>
        /// Copies values verbatim, so a negative CountSlave passes through unchanged; since this is
        /// a struct, only the variable it is called on changes.
        /// </summary>
        internal void Initialize(NestBox itemFrom)
        {
            this.ID = itemFrom.ID;
            this.X = itemFrom.X;
            this.Y = itemFrom.Y;
            this.A = itemFrom.A;
            this.InIsle = itemFrom.InIsle;
            this.CountSlave = itemFrom.CountSlave;
        }

        public override string ToString()
        {
            string str = (base.ToString() + ", ID=" + this.ID.ToString() + ", X=" + this.X.ToString("F") + ", Y=" + this.Y.ToString("F") + ", A=" + this.A.ToString("F"));
            if (this.InIsle)
            {
                str = str + ", InIsle=" + this.InIsle.ToString();
            }
            if (this.CountSlave > 0)
            {
                str = str + ", ns=" + this.CountSlave.ToString();
            }
            return str;
        }
    }
}
