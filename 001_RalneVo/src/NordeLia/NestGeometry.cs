/*
 * Holds six fields that Initialize resets to false and zero; ToString starts from the type name
 * that ValueType.ToString yields and prints the four doubles in fixed-point format.
 */
namespace NordeLia
{
    using System;

    public struct NestGeometry
    {
        public bool Isle;
        public int Type;
        public double X;
        public double Y;
        public double Xc;
        public double Yc;
        public void Initialize()
        {
            this.Isle = false;
            this.Type = 0;
            this.X = 0.0;
            this.Y = 0.0;
            this.Xc = 0.0;
            this.Yc = 0.0;
        }

        public override string ToString()
        {
            return ((((((base.ToString() + ", LX=" + ", Isle=" + this.Isle.ToString()) + ", Type=" + this.Type.ToString()) + ", X=" + this.X.ToString("F") + ", Y=" + this.Y.ToString("F")) + ", Xc=" + this.Xc.ToString("F") + ", Yc=" + this.Yc.ToString("F"))));
        }
    }
}
