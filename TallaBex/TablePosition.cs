namespace TallaBex
{
    // posizione di un box sulla griglia del display, riga e colonna contano da 1
    public class TablePosition
    {
        public static int L;    // larghezza in pixel di una cella
        public static int A;    // altezza in pixel di una cella

        public int riga;
        public int colonna;

        public TablePosition(int riga, int colonna)
        {
            this.riga = riga;
            this.colonna = colonna;
        }

        // pixel in alto a sinistra della cella, dentro i margini del display
        public System.Drawing.Point pos(int marg_O, int marg_V)
        {
            return new System.Drawing.Point(marg_O + (colonna - 1) * L, marg_V + (riga - 1) * A);
        }
    }
}
