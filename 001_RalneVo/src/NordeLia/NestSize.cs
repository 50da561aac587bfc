/*
 * Holds four doubles that Initialize sets to zero; ToString prefixes the type name and prints each
 * value in the current culture's fixed-point format.
 */
namespace NordeLia
{
    public struct NestSize
    {
        public double LX;
        public double LY;
        public double HX;
        public double HY;
        public void Initialize()
        {
            this.LX = 0.0;
            this.LY = 0.0;
            this.HX = 0.0;
            this.HY = 0.0;
        }

        public override string ToString()
        {
            return (((((base.ToString() + ", LX=" + this.LX.ToString("F")) + ", LY=" + this.LY.ToString("F")) + ", HX=" + this.HX.ToString("F")) + ", HY=" + this.HY.ToString("F")));
        }
    }
}
