/*
 * Describes one sheet record, holding the part fields minus parent, Nmax, Rotate, Mirror and the
 * three flags. It is filled by defaults, by defaults plus an ID, or by a copy that forces values
 * into range. ToString always writes ID, the enable flag, N and the three sizes, and adds the rest
 * only when set.
 */
namespace NordeLia
{
    using System;
    using RalneVo.ClassCommon;

    public struct NestSheet
    {
        public int ID;
        public bool Enable;
        public string Label;
        public double L;
        public double H;
        public double S;
        public int N;
        public short Fiber;
        public int Colour;
        public short Order;
        public short Grain;
        public void Initialize()
        {
            this.ID = 0;
            this.Enable = true;
            this.Label = string.Empty;
            this.L = 0.0;
            this.H = 0.0;
            this.S = 0.0;
            this.N = 0;
            this.Fiber = 0;
            this.Colour = -1;
            this.Order = 0;
            this.Grain = 0;
        }

        /// <summary>
        /// Resets every field first; only a positive ID is kept, so Initialize(0) leaves ID at 0.
        /// </summary>
        public void Initialize(int _ID)
        {
            this.Initialize();
            if (_ID > 0)
            {
                this.ID = _ID;
            }
        }

        internal void Initialize(NestSheet itemFrom)
        {
            this.ID = itemFrom.ID;
            this.Enable = itemFrom.Enable;
            this.Label = itemFrom.Label;
            // Negative sizes, N, Fiber and Order become 0, while Colour is floored at -1, its
            // unset value, e.g. -7 becomes -1.
            this.L = Math.Max(itemFrom.L, 0.0);
            this.H = Math.Max(itemFrom.H, 0.0);
            this.S = Math.Max(itemFrom.S, 0.0);
            this.N = Math.Max(itemFrom.N, 0);
            this.Fiber = (short)Math.Max((int)itemFrom.Fiber, 0);
            this.Colour = Math.Max(itemFrom.Colour, -1);
            this.Order = (short)Math.Max((int)itemFrom.Order, 0);
            // Passed through ClassUtily.MinMax with bounds 0 and 2, as in the part copy.
            this.Grain = (short)ClassUtily.MinMax(itemFrom.Grain, 0, 2);
        }

        public override string ToString()
        {
            string str = (base.ToString() + ", ID=" + this.ID.ToString());
            if (!string.IsNullOrEmpty(this.Label))
            {
                str = str + ", Label=" + this.Label;
            }
            str = str + ", en=" + this.Enable.ToString() + ", N=" + this.N.ToString();
            str = str + ", ds=" + this.L.ToString("F") + " | " + this.H.ToString("F") + " | " + this.S.ToString("F");
            if (this.Grain > 0)
            {
                str = str + ", g=" + this.Grain.ToString();
            }
            // A Colour of 0 is printed; only the unset -1 is skipped.
            if (this.Colour >= 0)
            {
                str = str + ", c=" + this.Colour.ToString();
            }
            if (this.Fiber > 0)
            {
                str = str + ", f=" + this.Fiber.ToString();
            }
            if (this.Order > 0)
            {
                str = str + ", o=" + this.Order.ToString();
            }
            return str;
        }
    }
}
