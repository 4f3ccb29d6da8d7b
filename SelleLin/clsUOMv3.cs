using System.Collections.Generic;
using System.Windows.Forms;

namespace SelleLin
{
    /// <summary>
    /// The purpose of this class and struct is to enable easy handling of distances in a unit of measure
    /// and track that UOM along with the distance. The struct clsUOMv3.DistUOM is the easiest way to
    /// store and pass these unit of measure distances between components of an app.
    /// </summary>
    public static class clsUOMv3
    {
        /// <summary>
        /// Carries a distance together with its unit. CompareTo works in microns. The DistUOM
        /// operators convert the second operand to the first one's unit, while the double operators
        /// use the raw scalar.
        /// </summary>
        public struct DistUOM : System.IComparable<DistUOM>
        {
            public double scalar;
            public E_UOM UOM;

            public DistUOM(DistUOM distUOM)
            {
                scalar = distUOM.scalar;
                UOM = distUOM.UOM;
            }
            public DistUOM(double dist, E_UOM uom)
            {
                scalar = dist;
                UOM = uom;
            }

            /// <summary>
            /// Return a new DistUOM with the absolute distance (positive) in the same UOM as this distance.
            /// </summary>
            public DistUOM Abs()
            {
                // Works on a copy, so this value keeps its sign.
                DistUOM distUOM= new DistUOM(this);
                distUOM.scalar = System.Math.Abs(distUOM.scalar);
                return distUOM;
            }

            /// <summary>
            /// Set the distance scalar to zero and change the UOM to microns.
            /// </summary>
            public DistUOM Set()
            {
                // Changes this value and returns a copy of it. Called on a copy, such as a
                // property value, it changes only that copy.
                scalar = 0;
                UOM = E_UOM.micron;
                return this;
            }
            public DistUOM Set(DistUOM d) 
            {
                scalar = d.scalar;
                UOM = d.UOM;
                return this;
            }

            /// <summary>
            /// Produce a double from this DistUOM in microns.
            /// </summary>
            public double ToDbl() { return ToDbl(E_UOM.micron); }

            /// <summary>
            /// Produce a double from this DistUOM in the uom given.
            /// </summary>
            public double ToDbl(E_UOM uom) { return UOMconvert(scalar, UOM, uom); }

            /// <summary>
            /// Reset this DistUOM to a new UOM
            /// </summary>
            /// <param name="uom">The UOM to reset this DistUOM to.</param>
            public DistUOM SetUOM(E_UOM uom)
            {
                // The scalar must be converted before UOM changes; in the other order the
                // conversion would do nothing.
                scalar = UOMconvert(scalar, UOM, uom);
                UOM = uom;
                return this;
            }

            public override string ToString() { return scalar.ToString() + " " + UOMenumStr(UOM, false); }

            /// <summary>
            /// 1 mm and 1000 micron compare as equal.
            /// </summary>
            public int CompareTo(DistUOM other) { return ToDbl().CompareTo(other.ToDbl()); }
            public static DistUOM operator +(DistUOM d1, DistUOM d2)
            {
                DistUOM d = new DistUOM(d1);
                // The result keeps d1's unit, e.g. 1 mm + 500 micron = 1.5 mm.
                d.scalar += UOMconvert(d2.scalar, d2.UOM, d.UOM);
                return d;
            }
            public static DistUOM operator -(DistUOM d1, DistUOM d2)
            {
                DistUOM d = new DistUOM(d1);
                d.scalar -= UOMconvert(d2.scalar, d2.UOM, d.UOM);
                return d;
            }

            // comparisons of Dist's will always convert the 2nd to the UOM of the 1st before
            // making the comparison
            public static bool operator >(DistUOM d1, DistUOM d2) { return d1.scalar > UOMconvert(d2.scalar, d2.UOM, d1.UOM); }
            public static bool operator <(DistUOM d1, DistUOM d2) { return d1.scalar < UOMconvert(d2.scalar, d2.UOM, d1.UOM); }
            public static bool operator >=(DistUOM d1, DistUOM d2) { return d1.scalar >= UOMconvert(d2.scalar, d2.UOM, d1.UOM); }
            public static bool operator <=(DistUOM d1, DistUOM d2) { return d1.scalar <= UOMconvert(d2.scalar, d2.UOM, d1.UOM); }

            /// <summary>
            /// The scalar is compared in its own unit with no conversion, so a 1 inch value is less
            /// than 2.
            /// </summary>
            public static bool operator >(DistUOM d1, double d2) { return d1.scalar > d2; }
            public static bool operator <(DistUOM d1, double d2) { return d1.scalar < d2; }
            public static bool operator >(double d1, DistUOM d2) { return d1 > d2.scalar; }
            public static bool operator <(double d1, DistUOM d2) { return d1 < d2.scalar; }
            public static DistUOM operator *(DistUOM d1, double d2) { return new DistUOM(d1.scalar * d2, d1.UOM); }
            public static DistUOM operator *(double d1, DistUOM d2) { return new DistUOM(d1 * d2.scalar, d2.UOM); }
            public static DistUOM operator /(DistUOM d1, double d2) { return new DistUOM(d1.scalar / d2, d1.UOM); }
            /// <summary>
            /// The result is tagged with d2's unit.
            /// </summary>
            public static DistUOM operator /(double d1, DistUOM d2) { return new DistUOM(d1 / d2.scalar, d2.UOM); }
        }

        public enum E_UOM
        {
            micron, mm, mI, inch
        }
        public static Dictionary<string, E_UOM> dUOM = new Dictionary<string, E_UOM>()
        {
            { "UOM: mm", E_UOM.mm },
            { "UOM: micron", E_UOM.micron },
            { "UOM: mI", E_UOM.mI },
            { "UOM: Inch", E_UOM.inch }
        };


        /// <summary>
        /// Convert a distance from one unit of measure to another. The base distance
        /// is assumed to be in Microns.
        /// </summary>
        /// <param name="dist">The distance to convert.</param>
        /// <param name="t_uom">The target unit of measure you want to convert the distance to.</param>
        /// <returns>The value in the new unit of measure.</returns>
        public static double UOMconvert(double dist, E_UOM t_uom) { return UOMconvert(dist, E_UOM.micron, t_uom); }
        /// <summary>
        /// mI is a thousandth of an inch: 1 mI = 25.4 micron and 1 inch = 25400 micron. 0.0 is
        /// returned only for values outside the four enum members.
        /// </summary>
        public static double UOMconvert(double dist, E_UOM s_uom, E_UOM t_uom)
        {
            if (s_uom == t_uom) return dist;

            switch (s_uom)
            {
                case E_UOM.micron:
                    switch (t_uom)
                    {
                        case E_UOM.micron: return dist;
                        case E_UOM.mm: return dist / 1000.0;
                        case E_UOM.mI: return dist / 25.4;
                        case E_UOM.inch: return dist / 25400.0;
                    }
                    break;
                case E_UOM.mm:
                    switch (t_uom)
                    {
                        case E_UOM.micron: return dist * 1000.0;
                        case E_UOM.mm: return dist;
                        case E_UOM.mI: return dist / 0.0254;
                        case E_UOM.inch: return dist / 25.4;
                    }
                    break;
                case E_UOM.mI:
                    switch (t_uom)
                    {
                        case E_UOM.micron: return dist * 25.4;
                        case E_UOM.mm: return dist * 0.0254;
                        case E_UOM.mI: return dist;
                        case E_UOM.inch: return dist / 1000.0;
                    }
                    break;
                case E_UOM.inch:
                    switch (t_uom)
                    {
                        case E_UOM.micron: return dist * 25400.0;
                        case E_UOM.mm: return dist * 25.4;
                        case E_UOM.mI: return dist * 1000.0;
                        case E_UOM.inch: return dist;
                    }
                    break;
            }
            return 0.0;
        }



        /// <summary>
        /// This function decodes the textual representation of a distance with a UOM extension.
        /// Examples "1.23 mm", "4.567 micron", "789.01 mI", "21.047 inch".
        /// If the string contains no letters, this function assumes that there is no UOM contained
        /// in the string.
        /// </summary>
        /// <param name="strUOM">The string to decode.</param>
        /// <param name="defUOM">The default UOM to use in case the string contains no UOM.</param>
        /// <returns>The distance extended with UOM information.</returns>
        public static DistUOM DistUOMstr(string strUOM, E_UOM defUOM)
        {
            DistUOM distuom = new DistUOM(0.0, defUOM);
            System.Text.RegularExpressions.Regex alphaRegex = new System.Text.RegularExpressions.Regex("[a-zA-Zµ]");

            // With no letters the whole string is parsed. A failed parse leaves the scalar at 0
            // and the unit at defUOM.
            if (alphaRegex.IsMatch(strUOM) == false)
            {
                // no UOM in the string
                double.TryParse(strUOM, out distuom.scalar);
                return distuom;
            }

            System.Text.RegularExpressions.Regex nonalphaRegex = new System.Text.RegularExpressions.Regex("[^a-zA-Zµ]");
            // Keeps digits, '.', ',' and a '-' followed by a digit or '.', so "-1.5 mm" yields
            // "-1.5".
            System.Text.RegularExpressions.Regex nonnumericRegex = new System.Text.RegularExpressions.Regex("[^0-9.,-]|-(?![0-9.])");

            // remove all non-alpha text
            string strlettersOnly = nonalphaRegex.Replace(strUOM, "");

            // remove all non-numeric text
            string strnumbersOnly = nonnumericRegex.Replace(strUOM, "").ToLower();

            // Letters that name no known unit fall back to defUOM.
            distuom.UOM = UOMstrEnum(strlettersOnly, defUOM);
            double.TryParse(strnumbersOnly, out distuom.scalar);
            return distuom;
        }

        /// <summary>
        /// This function converts textual representation of a unit of measure to the UOM enumeration.
        /// Examples "um", "mm", "mI", "inch", various other acceptable textual representations.
        /// </summary>
        /// <param name="strUOM">The textual representation of the unit of measure</param>
        public static E_UOM UOMstrEnum(string strUOM) { return UOMstrEnum(strUOM, E_UOM.mm); }
        public static E_UOM UOMstrEnum(string strUOM, E_UOM defUOM)
        {
            string tmpStr = strUOM.Trim().ToLower();

            if (tmpStr == "") return defUOM;

            // deal with the serialized syntax for UOM
            if (tmpStr.StartsWith("UOM:")) tmpStr = tmpStr.Substring(4).Trim();


            // check for acceptable syntax along with other snynonyms for the Enum values
            if (tmpStr.EndsWith("micron")) return E_UOM.micron;
            else if (tmpStr.EndsWith("mm")) return E_UOM.mm;
            else if (tmpStr.EndsWith("mi")) return E_UOM.mI;
            else if (tmpStr.EndsWith("um")) return E_UOM.micron;
            else if (tmpStr.EndsWith("µm")) return E_UOM.micron;
            else if (tmpStr.EndsWith("milliinch")) return E_UOM.mI;
            else if (tmpStr.EndsWith("milli-inch")) return E_UOM.mI;
            else if (tmpStr.EndsWith("milli inch")) return E_UOM.mI;
            else if (tmpStr.EndsWith("minch")) return E_UOM.mI;
            else if (tmpStr.EndsWith("inch")) return E_UOM.inch;
            else return defUOM;
        }


        /// <summary>
        /// This function converts the UOM enumeration to a string containg the name of the
        /// unit of measure.
        /// </summary>
        /// <param name="uom">The uom to covert to a string.</param>
        /// <param name="shortSymbol">If true return a short UOM symbol instead of the long string name.</param>
        public static string UOMenumStr(E_UOM uom, bool shortSymbol = false)
        {
            if (shortSymbol)
            {
                switch (uom)
                {
                    case E_UOM.micron: return "µm";
                    case E_UOM.mm: return "mm";
                    case E_UOM.mI: return "mI";
                    case E_UOM.inch: return "in";
                }
            }

            // The long form is the enum name, e.g. "micron" or "inch", which is what ToString
            // prints.
            return System.Enum.GetName(typeof(E_UOM), uom);
        }



        public static void UOMenumLoadCombo(ComboBox cmb, E_UOM def = E_UOM.mm)
        {
            cmb.DataSource = System.Enum.GetValues(typeof(E_UOM));
            cmb.SelectedItem = def;
            cmb.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        public static E_UOM UOMcomboToEnum(ComboBox cmb)
        {
            E_UOM uom;
            // Needs a selected item. A failed parse yields micron, the first enum member.
            System.Enum.TryParse(cmb.SelectedValue.ToString(), out uom);
            return uom;
        }
    }
}
