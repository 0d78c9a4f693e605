using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DMR
{
    /// <summary>
    /// One band's column on the BK4819 squelch tab: the band's label over six value boxes, in
    /// the order of CalibrationForm1.headers.
    /// </summary>
    public class SqControl : UserControl
    {
        private readonly NumericUpDown[] boxes = new NumericUpDown[6];

        public int Index { get; private set; }

        public SqControl(int index, string label)
        {
            Index = index;
            Size = new Size(90, 190);
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(4, 4) });
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i] = new ValueBox { Maximum = 255, Width = 70, Location = new Point(4, 28 + i * 26) };
                Controls.Add(boxes[i]);
            }
        }

        /// <summary>
        /// The six values of the band; setting takes the first six bytes given.
        /// </summary>
        public byte[] Values
        {
            get { return Array.ConvertAll(boxes, box => (byte)box.Value); }
            set
            {
                for (int i = 0; i < boxes.Length; i++)
                    boxes[i].Value = value[i];
            }
        }
    }

    /// <summary>
    /// One band's column on the 3288 squelch tab.
    /// </summary>
    public class Sq3288Control : SqControl
    {
        public Sq3288Control(int index, string label) : base(index, label)
        {
        }
    }

    /// <summary>
    /// Holds one control per band index, so a squelch tab built again reuses its band controls.
    /// </summary>
    public class BandControlManager<T> where T : SqControl
    {
        private static readonly Dictionary<int, T> controls = new Dictionary<int, T>();

        public static T GetControlByIndex(int index)
        {
            T control;
            return controls.TryGetValue(index, out control) ? control : null;
        }

        public static void AddControl(T control)
        {
            controls[control.Index] = control;
        }
    }

    public class SqControlManager : BandControlManager<SqControl>
    {
    }

    public class Sq3288ControlManager : BandControlManager<Sq3288Control>
    {
    }
}
