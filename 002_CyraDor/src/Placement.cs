/*
 * Records one placement result keyed by ID, with its sheet, item, place and repetition counts and
 * an area percentage.
 */
namespace CyraDor {
    class Placement {
        public int ID;
        public int ID_Sheet;
        public int Item_sheet;
        public int NumPlaces;
        public int NumRepetition;
        public double AreaPercent;

        public Placement() { }

        /// <summary>
        /// Sets the sheet and count fields to -1, unlike the parameterless constructor, which
        /// leaves them at 0.
        /// </summary>
        public Placement(int id) {
            ID = id;
            ID_Sheet = Item_sheet = NumPlaces = NumRepetition = -1;
            AreaPercent = 0.0;
        }

        public Placement Clone() {
            return new Placement() {
                ID = ID,
                ID_Sheet = ID_Sheet,
                Item_sheet = Item_sheet,
                NumPlaces = NumPlaces,
                NumRepetition = NumRepetition,
                AreaPercent = AreaPercent
            };
        }
    }
}
