/*
 * Shows a prompt whose text, set of buttons and custom button caption come from a string array,
 * and records the chosen button in the public Exit_value string. The constructor stores the three
 * inputs and calls setSize, which the Load handler calls again. setSize shows each button named by
 * a letter in Buttons, sizes the form to fit the button row and the label, then places the row
 * centred near the bottom. Clicks and matching key presses go through the button handlers, which
 * set Exit_value to a code from "0" to "5" and then close. OnClosing refuses to close while
 * Exit_value is still empty.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;


namespace RenlaNo
{
  public partial class ZENTEFENAlertBoxForm : Form
  {
    
    /// <summary>
    /// Empty until a handler runs; afterwards it is "0" for Ok, "1" Si, "2" No, "3" Annulla, "4"
    /// Tutti or "5" UserDef. It is public, so it can be read from outside the form once the form
    /// has closed.
    /// </summary>
    public  string Exit_value = "";

    String Testo;
    /// <summary>
    /// One letter per button, read left to right; only uppercase O, S, N, A, T and U are
    /// recognised, and any other character is skipped.
    /// </summary>
    String Buttons;
    String User_def_text;

    /// <summary>
    /// par needs at least four elements, and par[0] is not read. par[3] must not be null, because
    /// the key handler reads its Length.
    /// </summary>
    public ZENTEFENAlertBoxForm(String[] par)
    {
      
      InitializeComponent();
      Testo=par[1];

      Buttons=par[2];
      User_def_text=par[3];
      setSize();
      
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Every Close call or title-bar close is cancelled until a button handler has set
      // Exit_value. If Buttons holds no recognised letter, no button is shown and nothing can set
      // it.
      if (Exit_value=="")
      {     // L'utente non ha fatto click c on uno dei btn
        
          e.Cancel=true;
          return;
      }
      base.OnClosing(e);
    }

    private void AlertBoxForm_Load(object sender,  EventArgs e)
    {

      // Second run of the layout; its totals are locals, so it recomputes everything and gives the
      // buttons the same tab indices and places.
      setSize();
    }
    
    private void setSize()
    {

      int i;
      int maxW = 0;
      // Ends as the height of the last recognised button, not the largest; it stays 0 when no
      // letter is recognised.
      int maxH = 0;
      int spazioOr = 20;

      int startx, starty;
      // Tab order follows the order of letters in Buttons, starting at 1. A repeated letter adds
      // its button's width again and takes another tab index, so "OO" gives maxW 372 and Ok ends
      // in the second slot.
      int TabIndex = 1;
      for (i = 0; i < Buttons.Length; ++i)
      {
        switch (Buttons.Substring (i, 1))
        {
          case "O" :
            buttonOk.Visible = true;
            buttonOk.TabIndex = TabIndex++;
            maxW += buttonOk.Width + spazioOr;
            maxH = buttonOk.Height;
            break;
          case "S" :
            buttonSi.Visible = true;
            buttonSi.TabIndex = TabIndex++;
            maxW += buttonSi.Width + spazioOr;
            maxH = buttonSi .Height;
            break;
          case "N":
            buttonNo.Visible = true;
            buttonNo.TabIndex = TabIndex++;
            maxW += buttonNo.Width + spazioOr;
            maxH = buttonNo.Height;             break;
          case "A":
            buttonAnnulla.Visible = true;
             buttonAnnulla.TabIndex = TabIndex++;
            maxW += buttonAnnulla.Width + spazioOr;
            maxH = buttonAnnulla.Height;
            break;
          case "T":
            buttonTutti.Visible = true;
            buttonTutti.TabIndex = TabIndex++;
            maxW += buttonTutti.Width + spazioOr;
            maxH = buttonTutti.Height;
            break;
          case "U":
            buttonUserDef.Visible = true;
            buttonUserDef.TabIndex = TabIndex++;
            // The caption is set here, before this button's Width is read for the total.
            buttonUserDef.Text = User_def_text;
            maxW += buttonUserDef.Width + spazioOr;
            maxH = buttonUserDef.Height;
            break;
          default :
            break;


        }
      }
      labelTxt.Text = Testo;

      // maxW already includes a 20 px gap per button, so only the label case adds spazioOr.
      // Example: a 300 px label with one button (maxW 186) gives Width 320.
      this.Width = (maxW > labelTxt.Width ? maxW : labelTxt.Width + spazioOr);
      this.Height = maxH + 120 + labelTxt.Height;
      
      labelTxt.Location = new System.Drawing.Point((this.Width - labelTxt.Width)/2, 20);

      // Centres the row. Each button's share of maxW already includes 20 px of gap, so half of one
      // gap goes before the first button. Example: three buttons give maxW 558 and Width 558, so
      // they start at 10, 196 and 382.
      startx = (this.Width - maxW) / 2 + spazioOr / 2;
      // Example: 64 px buttons and a 22 px label give Height 206, so the row starts at y 102 (206
      // - 64 - 40).
      starty = this.Height - maxH - 40;

      for (i = 0; i < Buttons.Length; ++i)
      {
        switch (Buttons.Substring (i, 1))
        {
          case "O":
            // continue here skips to the next letter, with the same effect as break.
            if (buttonOk.Visible == false) continue;
            buttonOk.Location = new System.Drawing.Point (startx, starty);
            startx += buttonOk.Width + spazioOr;
            break;
          case "S":
            if (buttonSi.Visible == false) continue;
            buttonSi.Location = new System.Drawing.Point (startx, starty);
            // Advances by buttonOk's width; the five fixed buttons are all 166 px wide in the
            // designer, and only UserDef uses its own width.
            startx += buttonOk.Width + spazioOr;
            break;
          case "N":
            if (buttonNo.Visible == false) continue;
            buttonNo.Location = new System.Drawing.Point (startx, starty);
            startx += buttonOk.Width + spazioOr;
            break;
          case "A":
            if (buttonAnnulla.Visible == false) continue;
            buttonAnnulla.Location = new System.Drawing.Point (startx, starty);
            startx += buttonOk.Width + spazioOr;
            break;
          case "T":
            if (buttonTutti.Visible == false) continue;
            buttonTutti.Location = new System.Drawing.Point (startx, starty);
            startx += buttonOk.Width + spazioOr;
            break;
          case "U":
            if (buttonUserDef.Visible == true)
            {
              buttonUserDef.Location = new System.Drawing.Point (startx, starty);
              startx += buttonUserDef.Width + spazioOr;
            }
            break;
          default:
            break;
        }

      }
    }

    private void buttonOk_Click(object sender, EventArgs e)
    {
      Exit_value = "0";
      Close();
    }

    private void buttonSi_Click(object sender, EventArgs e)
    {
      Exit_value = "1";
      Close();
    }

    private void buttonNo_Click(object sender, EventArgs e)
    {
      Exit_value = "2";
      Close();
    }
    private void buttonAnnulla_Click(object sender, EventArgs e)
    {
      Exit_value = "3";
      Close();
    }

    private void buttonTutti_Click(object sender, EventArgs e)
    {
      Exit_value = "4";
      Close();
    }

    private void buttonUserDef_Click(object sender, EventArgs e)
    {
      // A key that matches User_def_text's first character reaches this handler even when U was
      // not in Buttons; this check makes that key do nothing.
      if (buttonUserDef.Visible == true)
      {
        Exit_value = "5";
        Close();
      }
    }

    /// <summary>
    /// KeyPreview is set in the designer, so keys reach this handler even when a button has focus.
    /// A letter's own button wins when it is visible; otherwise the key goes to UserDef if it
    /// matches the caption's first character, compared in upper case. Example: with caption
    /// "Salva", 's' picks Si when Si is shown, else UserDef.
    /// </summary>
    private void ZENTEFENAlertBoxForm_KeyPress(object sender,  KeyPressEventArgs e)
    {

      switch (e.KeyChar)
      {
        case 'N':
        case 'n':
          if (buttonNo.Visible == true)
          {
            // The handlers ignore sender and args, so null is passed.
            buttonNo_Click(null, null);
          }
          else if (User_def_text.Length > 0 && User_def_text[0].ToString().ToUpper() == e.KeyChar.ToString().ToUpper())
          {
            this. buttonUserDef_Click(null, null);
          }

          break;
        case 'S':
        case 's':
          if (buttonSi.Visible == true)
          {
            buttonSi_Click(null, null);
          }
          else if (User_def_text.Length > 0 && User_def_text[0].ToString().ToUpper() == e.KeyChar.ToString().ToUpper())
          {
            this. buttonUserDef_Click(null, null);
          }


          break;
        case 'O':
        case 'o':
          if (buttonOk.Visible == true)
          {
            buttonOk_Click(null, null);
          }
          else if (User_def_text.Length > 0 && User_def_text[0].ToString().ToUpper() == e.KeyChar.ToString().ToUpper())
          {
            this. buttonUserDef_Click(null, null);
          }
          break;
        case 'A':
        case 'a':
          if (buttonAnnulla.Visible == true)
          {
            buttonAnnulla_Click(null, null);
          }
          else if (User_def_text.Length > 0 && User_def_text[0].ToString().ToUpper() == e.KeyChar.ToString().ToUpper())
          {
            this. buttonUserDef_Click(null, null);
          }
          break;
        case 'T':
        case 't':
          if (buttonTutti.Visible == true)
          {
            buttonTutti_Click(null, null);
          }
          else if (User_def_text.Length > 0 && User_def_text[0].ToString().ToUpper() == e.KeyChar.ToString().ToUpper())
          {
            this. buttonUserDef_Click(null, null);
          }
          break;
        default :
          // Any other key, including digits or punctuation, picks UserDef when it equals that
          // caption's first character.
          if (User_def_text.Length > 0 && User_def_text[0].ToString().ToUpper() == e.KeyChar.ToString().ToUpper())
          {
            this.buttonUserDef_Click (null, null);
          }
          break;
      }
    }
  }
}
