/*
 * Draws a ring whose arc grows with CurrentValue. Setting that dependency property runs
 * OnVerticalChanged, which turns the value into degrees and writes the Cylindrical element's
 * EndAngle. The constructor starts the arc at zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace Dragon_Center.Controls.PerfMon.PerMonSubControls
{
    /// <summary>
    /// Arc_Control.xaml 的互動邏輯
    /// </summary>
    public partial class Arc_Control : UserControl
    {
        #region Params
        /// <summary>
        /// Any change to this property, whether set in code or through a binding, runs
        /// OnVerticalChanged.
        /// </summary>
        public static DependencyProperty CurrentValueProperty = DependencyProperty.Register(
            "CurrentValue",
            typeof(int),
            typeof(Arc_Control),
            new PropertyMetadata(new PropertyChangedCallback(OnVerticalChanged)));
        protected double R_Color = -1.71, G_Color =  0.34, B_Color =  0.26;

        private int nBStyle;
        #endregion

        #region Get Value
        public int NBStyle
        {
            get { return nBStyle; }
            set { nBStyle = value; }
        }
        public int CurrentValue
        {
            get { return (int)GetValue(CurrentValueProperty); }
            set { SetValue(CurrentValueProperty, value); }
        }
        #endregion
        #region Constructor
        public Arc_Control()
        {
            InitializeComponent();
            //Cylindrical EndAngle 設定為 0 。
            this.Cylindrical.EndAngle = 0;
        }
        #endregion
        #region Status
        public Visibility InnerCircleStatus
        {
            set
            {
           }
        }

        private static void OnVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tmpPara = 0d;
            // The new value is parsed as an invariant-culture number, and anything that fails to
            // parse becomes 0.
            var oValue =
                double.TryParse(e.NewValue.ToString(), System.Globalization.NumberStyles.Number,
                    CultureInfo.InvariantCulture, out tmpPara)
                    ? double.Parse(e.NewValue.ToString(), CultureInfo.InvariantCulture)
                    : 0;
            var thisObj = d as Arc_Control;
            // Multiplying by 3.6 maps a percentage to degrees, so 25 gives 90 and 100 gives a full
            // 360-degree circle.
            thisObj.Cylindrical.EndAngle = oValue * 3.6;
        }
        #endregion
    }
}
