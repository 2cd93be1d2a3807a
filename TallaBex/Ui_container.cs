using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace TallaBex
{
    // insieme dei box che l'host disegna sopra il terminale, divisi in schermate sovrapposte
    public class Ui_container
    {
        public int Rows = 25;       // righe della griglia dei box, impostate da UION
        public int Cols = 80;       // colonne della griglia dei box, impostate da UION
        public int marg_O;          // margine orizzontale in pixel della griglia
        public int marg_V;          // margine verticale in pixel della griglia
        public bool active;         // vero fra On() e Off(): si disegnano i box al posto del testo

        private List<Ui> lista = new List<Ui>();
        private int screen_num = 0; // schermata corrente, le inferiori restano visibili in grigio
        private bool stato_ins_on;

        public void On()
        {
            active = true;
        }

        public void Off()
        {
            active = false;
        }

        // comando UI: [1] riga, [2] colonna, [3] righe, [4] colonne, [5] padding basso/sinistra/alto/destra,
        // [6] colore bordo, [7] colore sfondo, [8] testo, [9] stile, [10] colore testo, [11] allineamento testo,
        // [12] etichetta, [13] allineamento etichetta, [14] tasti "sinistro|destro", [15] posizione cursore,
        // [16] facoltativo: bit 1 campo di input, bit 2 ombra
        public void ManageRequest(string[] pars)
        {
            int flags = pars.Length > 16 ? int.Parse(pars[16]) : 0;
            Imposta(pars, (flags & 1) != 0, (flags & 2) != 0);
        }

        // comando UIWEB: i campi del box seguiti dall'indirizzo della pagina
        public void ManageRequestWeb(string[] pars)
        {
            Imposta(pars, false, false).link = String.Join("&", pars, 16, pars.Length - 16);
        }

        // il box della schermata corrente alla stessa riga e colonna viene aggiornato, altrimenti se ne aggiunge uno
        private Ui Imposta(string[] pars, bool campo_input, bool shadow)
        {
            TablePosition tp = new TablePosition(int.Parse(pars[1]), int.Parse(pars[2]));
            string padding = pars[5];
            string testo = pars[8].Replace((char)0x86, '&');
            string etichetta = pars[12].Replace((char)0x86, '&');
            Ui ui = lista.Find(u => u.screen_num == screen_num && u.tp.riga == tp.riga && u.tp.colonna == tp.colonna);
            if (ui == null)
            {
                ui = new Ui(tp, 1, 1, 0, 0, 0, 0, Color.Black, Color.Black, "", stili_testo.STYLE_REGULAR, Color.Black,
                    allineamento.CENTER, "", allineamento.CENTER, "", 0, screen_num, stato_ins_on, campo_input, shadow);
                lista.Add(ui);
            }
            return ui.update_ui(tp, int.Parse(pars[3]), int.Parse(pars[4]),
                padding[0] - '0', padding[1] - '0', padding[2] - '0', padding[3] - '0',
                ColorFromPar(pars[6]), ColorFromPar(pars[7]), testo, (stili_testo)int.Parse(pars[9]), ColorFromPar(pars[10]),
                (allineamento)int.Parse(pars[11]), etichetta, (allineamento)int.Parse(pars[13]), pars[14], int.Parse(pars[15]),
                screen_num, ui.InsOn, campo_input, shadow);
        }

        // colore impacchettato come R*65536+G*256+B
        public Color ColorFromPar(string par)
        {
            int colore = int.Parse(par);
            return Color.FromArgb(255, (colore >> 16) & 0xFF, (colore >> 8) & 0xFF, colore & 0xFF);
        }

        public void Draw(Graphics g)
        {
            for (int s = 0; s <= screen_num; s++)
            {
                foreach (Ui ui in lista.ToArray())
                {
                    if (ui.screen_num == s)
                    {
                        ui.Draw(g, marg_O, marg_V);
                    }
                }
            }
        }

        public void Resize()
        {
            foreach (Ui ui in lista)
            {
                ui.ResizeFonts();
            }
        }

        // box della schermata corrente sotto il punto, l'ultimo disegnato se sovrapposti
        public Ui HoverUi(Point p)
        {
            return lista.FindLast(u => u.screen_num == screen_num && u.Tbox.Contains(p));
        }

        public bool UiCliccabile(Point p)
        {
            Ui ui = HoverUi(p);
            return ui != null && (ui.retkeys_l != "" || ui.retkeys_r != "");
        }

        // tasto sinistro al click sinistro, tasto destro al click destro o alla pressione lunga
        public string UiRetClick(Point p, MouseButtons pulsante, bool evidenzia)
        {
            Ui ui = HoverUi(p);
            if (ui == null)
            {
                return null;
            }
            string tasti = pulsante == MouseButtons.Left ? ui.retkeys_l : ui.retkeys_r;
            if (tasti == null || tasti == "")
            {
                return null;
            }
            if (evidenzia)
            {
                ui.clicked = 2;
            }
            return tasti;
        }

        public void ClearUi()
        {
            foreach (Ui ui in lista)
            {
                ui.rimosso();
            }
            lista.Clear();
        }

        private void Rimuovi(Predicate<Ui> condizione)
        {
            foreach (Ui ui in lista.FindAll(u => u.screen_num == screen_num && condizione(u)))
            {
                ui.rimosso();
                lista.Remove(ui);
            }
        }

        public void ClearLines(int da, int a)
        {
            Rimuovi(u => u.tp.riga >= da && u.tp.riga <= a);
        }

        public void Delete(int riga1, int colonna1, int riga2, int colonna2)
        {
            Rimuovi(u => u.tp.riga >= riga1 && u.tp.colonna >= colonna1 && u.tp.riga + u.righe - 1 <= riga2 && u.tp.colonna + u.colonne - 1 <= colonna2);
        }

        public void Scroll(int da, int a, int n)
        {
            foreach (Ui ui in lista.FindAll(u => u.screen_num == screen_num && u.tp.riga >= da && u.tp.riga <= a))
            {
                ui.tp.riga += n;
            }
        }

        public void SetIns(bool ins)
        {
            stato_ins_on = ins;
            foreach (Ui ui in lista)
            {
                if (ui.campo_input)
                {
                    ui.InsOn = ins;
                }
            }
        }

        // apre una schermata sopra la corrente, che resta visibile in grigio
        public void save_screen()
        {
            foreach (Ui ui in lista)
            {
                ui.alfa = 128;
            }
            screen_num++;
        }

        // toglie la schermata corrente e ridà i colori a quella sotto
        public void restore_screen()
        {
            if (screen_num == 0)
            {
                return;
            }
            Rimuovi(u => true);
            screen_num--;
            foreach (Ui ui in lista.FindAll(u => u.screen_num == screen_num))
            {
                ui.alfa = 255;
            }
        }

        // UIRESIZE: correzioni dei font fissi, variabili, grandi, etichetta ed etichetta ridotta
        public void Imposta_resize(string[] pars)
        {
            Ui.fixFontSizeCorr = float.Parse(pars[1], CultureInfo.InvariantCulture);
            Ui.varFontSizeCorr = float.Parse(pars[2], CultureInfo.InvariantCulture);
            Ui.bigFontSizeCorr = float.Parse(pars[3], CultureInfo.InvariantCulture);
            Ui.labelFontSizeCorr = float.Parse(pars[4], CultureInfo.InvariantCulture);
            Ui.labelFontSizeReducedCorr = float.Parse(pars[5], CultureInfo.InvariantCulture);
            Ui.GeneralResize();
            Resize();
        }

        public Ui Include_web()
        {
            return lista.Find(u => u.is_web());
        }

        public string Testo()
        {
            StringBuilder testo = new StringBuilder();
            foreach (Ui ui in lista)
            {
                testo.AppendLine(ui.ToTesto());
            }
            return testo.ToString();
        }
    }
}
