/*
 * Keeps a Tag2 object in a WinForms control's Tag property and uses it to drive the control's
 * look: a button's colour and text per process state, a checkbox's colour and text per Checked
 * value, and which tab pages a TabControl shows. GetTagX creates the Tag2 the first time a control
 * is passed in, records the control's default text and back colour, and hooks Click or
 * CheckedChanged. Later calls return that same object. The TagExtention methods read or set a
 * button's E_procState through GetTagX, and UpdateUI repaints the button. A click moves Off to
 * Call and On to Stop. Moving to Start, On or Off is left to callers of these extension methods.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Microsoft;

namespace SelleLin
{
  static public class TagExtention
  {
    //**********************************************************************
    public static Tag2.E_procState Xt_state(this Button btn, Tag2.E_procState state)
    {
      Tag2 tag = Tag2.GetTagX(btn);
      tag.State = state;
      tag.UpdateUI(state);

      return tag.State;
    }

    public static Tag2.E_procState Xt_state(this Button btn)
    {
      return Tag2.GetTagX(btn).State;
    }

    //**********************************************************************
    public static bool Xt_IsStartStop(this Button btn)
    {
      Tag2 tag = Tag2.GetTagX(btn);

      if (tag.State == Tag2.E_procState.Start) return true;
      else
        if (tag.State == Tag2.E_procState.Stop) return true;
      return false;
    }
    public static bool Xt_IsCall(this Button btn)
    {
      Tag2 tag = Tag2.GetTagX(btn);
      if (tag.State == Tag2.E_procState.Call) return true;

      return false;
    }
    public static bool Xt_IsON(this Button btn)
    {
      Tag2 tag = Tag2.GetTagX(btn);
      if (tag.State == Tag2.E_procState.On) return true;

      return false;
    }
    /// <summary>
    /// Sets On and repaints the button with TextOn on green. It returns On whatever the earlier
    /// state was.
    /// </summary>
    public static Tag2.E_procState Xt_ON(this Button btn)
    {
      Tag2 tag = Tag2.GetTagX(btn);
      tag.State = Tag2.E_procState.On;
      tag.UpdateUI(tag.State);

      return Tag2.E_procState.On;
    }
    public static bool Xt_IsStart(this Button btn)
    {
      Tag2 tag = Tag2.GetTagX(btn);
      if (tag.State == Tag2.E_procState.Start) return true;

      return false;
    }
    /// <summary>
    /// Sets Off and restores TextOff and the back colour recorded when the tag was created.
    /// </summary>
    public static Tag2.E_procState Xt_Off(this Button btn)
    {

      Tag2 tag = Tag2.GetTagX(btn);
      tag.State = Tag2.E_procState.Off;
      tag.UpdateUI(tag.State);

      return Tag2.E_procState.Off;
    }
    public static bool Xt_IsOff(this Button btn)
    {
      Tag2 tag = Tag2.GetTagX(btn);
      if (tag.State == Tag2.E_procState.Off) return true;
      return false;
    }
  }
  public class Tag2
  {
    /// <summary>
    /// A click turns Off into Call and On into Stop. Start and On are reached only through the
    /// extension methods or by setting State directly.
    /// </summary>
    public enum E_procState
    {
      Off,
      Call,
      Start,
      On,
      Stop
    }
    /// <summary>
    /// btn_Clicked raises this after ProcessON_OFF, so handlers already see the new State.
    /// </summary>
    public event Action<Button> Xt_Click = null;
    public Control Parent = null;
    /// <summary>
    /// While true, chk_CheckedChanged returns at once and the checkbox keeps its current colour and
    /// text.
    /// </summary>
    public bool Standby = false;
    public INIv2.eINI INIvalue;
    /// <summary>
    /// The ini argument is stored only when the tag is first created; later calls ignore it. A Tag
    /// that already holds an object other than a Tag2 makes the casts here throw.
    /// </summary>
    public static Tag2 GetTagX(System.Windows.Forms.Control control, INIv2.eINI ini = default(INIv2.eINI))
    {
      if (control.Tag == null)
      {
        control.Tag = new Tag2(control);

        Tag2 tag = (Tag2)control.Tag;
        tag.Parent = control;
        tag.Ini = ini;

        tag.BackColorDef = control.BackColor;
        tag.TextDef = control.Text;
        tag.TextOff = tag.TextDef;
        tag.TextOn = tag.TextDef;
        tag.TextStart = tag.TextDef;
        tag.TextStop = tag.TextDef;

        // The type checks compare exact types, so subclasses of CheckBox, Button or TabControl get
        // no handler and no tab snapshot.
        if (control.GetType() == typeof(System.Windows.Forms.CheckBox))
        {
          CheckBox chk = (CheckBox)control;

          // This runs the handler once so the colour and text match the current Checked value
          // straight away. At this point TextOn and TextOff both equal TextDef.
          tag.chk_CheckedChanged(chk, EventArgs.Empty);
          chk.CheckedChanged += new EventHandler(tag.chk_CheckedChanged);
        }

        if (control.GetType() == typeof(Button))
        {
          Button btn = (Button)control;
          tag.State = E_procState.Off;
          tag.UpdateUI(E_procState.Off);

          btn.Click += new EventHandler(tag.btn_Clicked);
        }

        // This copies the pages as they are now, so later calls can hide pages and re-add them in
        // their first order.
        if (control.GetType() == typeof(TabControl))
        {
          TabControl tbc = (TabControl)control;
          tag.TabA = new TabPage[tbc.TabCount];
          tag.TabEnableA = new bool[tbc.TabCount];
          for (int i = 0; i < tbc.TabCount; i++)
          {
            tag.TabA[i] = tbc.TabPages[i];
            tag.TabEnableA[i] = true;
          }
        }
      }
      return (Tag2)control.Tag;
    }

    /// <summary>
    /// Returns true when the click changed nothing. For example, Call, Start and Stop give true,
    /// and Off gives false because it becomes Call.
    /// </summary>
    public bool ProcessON_OFF()
    {
      Tag2.E_procState b_state = State;
      switch (State)
      {
        case E_procState.Off:
          State = Tag2.E_procState.Call;
          break;
        case E_procState.Call:
        case E_procState.Start:
          break;
        case E_procState.On:
          State = Tag2.E_procState.Stop;

          break;
        case E_procState.Stop:

          break;
      }
      UpdateUI(State);
      return b_state == State;
    }
    public E_procState State = E_procState.Off;
    public bool btnPressed = false;

    //*********************************************************************************
    #region UI
    public Color BackColorDef;

    public string TextOn;
    public string TextOff;
    public string TextStart;
    public string TextStop;
    public string TextDef;

    public INIv2.eINI Ini = default(INIv2.eINI);

    public int HoldInt;
    public String HoldString;
    #endregion

    //*********************************************************************************
    public void UpdateUI(E_procState state)
    {
      // State is stored here as well, so callers that only call UpdateUI also change the state.
      // Call changes only the colour and keeps the text shown before.
      State = state;
      if (Parent.GetType() == typeof(Button))
      {
        Button btn = (Button)Parent;
        switch (state)
        {
          case E_procState.Off:
            btn.Text = TextOff;

            btn.BackColor = BackColorDef;
            break;
          case E_procState.Call:
            btn.BackColor = clsUtil2.Colors.LightYellow;
            break;
          case E_procState.Start:
            btn.Text = TextStart;
            btn.BackColor = clsUtil2.Colors.Yellow;
            break;
          case E_procState.On:
            btn.Text = TextOn;
            btn.BackColor = clsUtil2.Colors.Green;
            break;
          case E_procState.Stop:
            btn.Text = TextStop;
            btn.BackColor = clsUtil2.Colors.Yellow;
            break;
        }
      }
    }
    public TabPage[] TabA = null;
    public bool[] TabEnableA = null;
    //*********************************************************************************
    public bool TabStatus(string tabName, bool? enable = null)
    {
      if (Parent.GetType() != typeof(TabControl)) return false;
      TabControl tbc = (TabControl)Parent;

      int stab;
      for (stab = 0; stab < TabA.Count(); stab++)
      {
        if (TabA[stab].Name == tabName) break;
        if (TabA[stab].Text == tabName) break;
      }
      if (stab == TabA.Count()) { MessageBox.Show("tab name not found:" + tabName); return false; }
      if (enable != null) TabEnableA[stab] = (bool)enable;

      // Clearing the pages and re-adding them from TabA keeps them in their recorded order, not in
      // the order they were re-enabled.
      tbc.TabPages.Clear();
      for (int i = 0; i < TabA.Count(); i++)
      {
        if (TabEnableA[i]) tbc.TabPages.Add(TabA[i]);
      }
      return TabEnableA[stab];
    }

    public void chk_CheckedChanged(object sender, EventArgs e)
    {
      CheckBox chk = (CheckBox)sender;
      if (Standby) return;

      if (chk.Checked)
      {
        chk.BackColor = clsUtil2.Colors.Green;
        chk.Text = TextOn;
      }
      else
      {
        chk.BackColor = BackColorDef;
        chk.Text = TextOff;
      }
    }
    public void btn_Clicked(object sender, EventArgs e)
    {
      Button btn = (Button)sender;

      ProcessON_OFF();
      UpdateUI(State);

      { Xt_Click?.Invoke(btn); }
    }
    /// <summary>
    /// Only TextDef is set here; GetTagX fills in Parent, Ini and the other defaults after
    /// construction.
    /// </summary>
    public Tag2(Control c)
    {
      TextDef = c.Text;
    }
  }
}
