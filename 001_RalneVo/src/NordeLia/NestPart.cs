/*
 * Describes one part record with sizes, counts, flags and small coded settings, and fills it three
 * ways: defaults, defaults plus an ID, or a copy that forces each value into its allowed range.
 * ToString always writes the core values and adds optional ones only when they differ from their
 * defaults.
 */
namespace NordeLia
{
    using System;
    using RalneVo.ClassCommon;

    public struct NestPart
    {
        public int ID;
        public bool Enable;
        public string Label;
        public int ID_parent;
        public double L;
        public double H;
        public double S;
        public int N;
        public int Nmax;
        public short Fiber;
        public int Colour;
        public short Order;
        public short Grain;
        public short Rotate;
        public short Mirror;
        public bool UseIsle;
        public bool AutoPair;
        public bool AutoGrid;
        public void Initialize()
        {
            this.ID = 0;
            // Defaults are not all zero: a new part is enabled, and Colour starts at -1, the value
            // ToString treats as unset.
            this.Enable = true;
            this.Label = string.Empty;
            this.ID_parent = 0;
            this.L = 0.0;
            this.H = 0.0;
            this.S = 0.0;
            this.N = 0;
            this.Nmax = 0;
            this.Fiber = 0;
            this.Colour = -1;
            this.Order = 0;
            this.Grain = 0;
            this.Rotate = 0;
            this.Mirror = 0;
            this.UseIsle = false;
            this.AutoPair = false;
            this.AutoGrid = false;
        }

        /// <summary>
        /// Resets every field first, so earlier state is lost; an ID of zero or below is ignored
        /// and leaves ID at 0, e.g. Initialize(-4) gives ID 0.
        /// </summary>
        public void Initialize(int _ID)
        {
            this.Initialize();
            if (_ID > 0)
            {
                this.ID = _ID;
            }
        }

        internal void Initialize(NestPart itemFrom)
        {
            this.ID = itemFrom.ID;
            this.Enable = itemFrom.Enable;
            this.Label = itemFrom.Label;
            // Relies on ID having been copied just above: a parent equal to the part's own ID, or
            // not positive, becomes 0, e.g. with ID 5 a parent of 5 or -2 gives 0, while a parent
            // of 3 is kept.
            this.ID_parent = ((itemFrom.ID_parent > 0) && (itemFrom.ID_parent != this.ID)) ? itemFrom.ID_parent : 0;
            this.L = Math.Max(itemFrom.L, 0.0);
            this.H = Math.Max(itemFrom.H, 0.0);
            this.S = Math.Max(itemFrom.S, 0.0);
            this.N = Math.Max(itemFrom.N, 0);
            this.Nmax = Math.Max(itemFrom.Nmax, 0);
            this.Fiber = (short)Math.Max((int)itemFrom.Fiber, 0);
            // Floored at -1 rather than 0 so that the unset marker survives the copy, e.g. -7
            // becomes -1.
            this.Colour = Math.Max(itemFrom.Colour, -1);
            this.Order = (short)Math.Max((int)itemFrom.Order, 0);
            // Grain and Rotate go through ClassUtily.MinMax with bounds 0 and 2, and Mirror with 0
            // and 3, before being narrowed to short.
            this.Grain = (short)ClassUtily.MinMax(itemFrom.Grain, 0, 2);
            this.Rotate = (short)ClassUtily.MinMax(itemFrom.Rotate, 0, 2);
            this.Mirror = (short)ClassUtily.MinMax(itemFrom.Mirror, 0, 3);
            this.UseIsle = itemFrom.UseIsle;
            this.AutoPair = itemFrom.AutoPair;
            this.AutoGrid = itemFrom.AutoGrid;
        }

        public override string ToString()
        {
            string str = (base.ToString() + ", ID=" + this.ID.ToString());
            // Label is copied without checks and may be null; IsNullOrEmpty keeps both null and
            // empty labels out of the text.
            if (!string.IsNullOrEmpty(this.Label))
            {
                str = str + ", Label=" + this.Label;
            }
            str = str + ", en=" + this.Enable.ToString() + ", N=" + this.N.ToString();
            if (this.Nmax > 0)
            {
                str = str + ", Nmax=" + this.Nmax.ToString();
            }
            str = str + ", ds=" + this.L.ToString("F") + " | " + this.H.ToString("F") + " | " + this.S.ToString("F");
            if (this.ID_parent > 0)
            {
                str = str + ", IDm=" + this.ID_parent.ToString();
            }
            if (this.Mirror > 0)
            {
                str = str + ", m=" + this.Mirror.ToString();
            }
            str = str + ", r=" + this.Rotate.ToString();
            if (this.Grain > 0)
            {
                str = str + ", g=" + this.Grain.ToString();
            }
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
            if (this.UseIsle)
            {
                str = str + ", Isl";
            }
            if (this.AutoGrid)
            {
                str = str + ", qG";
            }
            if (this.AutoPair)
            {
                str = str + ", qP";
            }
            return str;
        }
    }
}
