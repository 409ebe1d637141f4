/*
 * Drives an advanced overclock panel with eight CPU core ratio sliders, one GPU core slider and
 * one GPU VRAM slider, backed by the shared TuneMgr that the constructor takes from application
 * resources. Each slider's ValueChanged handler turns its label red when the value is above the
 * stock value loaded from BasicTurbo_OverClock. The eight core handlers also keep the ratios
 * non-increasing from core 1 to core 8, in the order Fan_1, Fan_1_Copy1, Fan_1_Copy, Fan_1_Copy3,
 * Fan_1_Copy2, Fan_1_Copy4, Fan_1_Copy7, Fan_1_Copy8. A change cascades through neighbouring
 * handlers until the order holds. Applying takes two clicks: a warning panel first, then
 * TuneMgr.ApplyCurrentOverClock.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Management;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Security.AccessControl;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using Dragon_Center.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// Interaction logic for TurboAdvancedMode_Fan19.xaml
    /// </summary>
    public partial class TurboAdvancedMode_Fan19 : UserControl
    {
        /// <summary>
        /// Stock values that the sliders are compared against for red highlighting; the constructor
        /// replaces them with BasicTurbo_OverClock values when overclocking is supported, so the
        /// initial 40 and 0 are not the values those comparisons use.
        /// </summary>
        int gPU_OC_Default_Core = 0;
        int cPU_OC_Defalut_Core = 40;
        int gpu_OC_Defalut_VRAM = 0;
        /// <summary>
        /// Opaque red for values above stock and opaque white for values at or below stock; each
        /// handler wraps one of these in a new SolidColorBrush on every change.
        /// </summary>
        System.Windows.Media.Color Redcolor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFF0000");
        System.Windows.Media.Color Normalcolor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF");
        /// <summary>
        /// Shared TuneMgr instance. Every core handler reads its visibility and auto-save flags,
        /// and the apply button commits through it.
        /// </summary>
        TuneMgr tuneMer;
        /// <summary>
        /// Each dependency property here registers OnLine_1_Changed, which has an empty body.
        /// Setting any of them only stores the value and notifies bindings; nothing else happens in
        /// this class.
        /// </summary>
        public static DependencyProperty CPU_Core_1_Property = DependencyProperty.Register("CPU_Core_1_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty CPU_Core_2_Property = DependencyProperty.Register("CPU_Core_2_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty CPU_Core_3_Property = DependencyProperty.Register("CPU_Core_3_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty CPU_Core_4_Property = DependencyProperty.Register("CPU_Core_4_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty CPU_Core_5_Property = DependencyProperty.Register("CPU_Core_5_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty CPU_Core_6_Property = DependencyProperty.Register("CPU_Core_6_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty CPU_Core_7_Property = DependencyProperty.Register("CPU_Core_7_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty CPU_Core_8_Property = DependencyProperty.Register("CPU_Core_8_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public static DependencyProperty Turbo_Fan_Mode_Property = DependencyProperty.Register("Turbo_Fan_Mode_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public double CPU_Core_1_Value
        {
            get { return (double)GetValue(CPU_Core_1_Property); }
            set { SetValue(CPU_Core_1_Property, value); }
        }
        public double CPU_Core_2_Value
        {
            get { return (double)GetValue(CPU_Core_2_Property); }
            set { SetValue(CPU_Core_2_Property, value); }
        }
        public double CPU_Core_3_Value
        {
            get { return (double)GetValue(CPU_Core_3_Property); }
            set { SetValue(CPU_Core_3_Property, value); }
        }
        public double CPU_Core_4_Value
        {
            get { return (double)GetValue(CPU_Core_4_Property); }
            set { SetValue(CPU_Core_4_Property, value); }
        }
        public double CPU_Core_5_Value
        {
            get { return (double)GetValue(CPU_Core_5_Property); }
            set { SetValue(CPU_Core_5_Property, value); }
        }
        public double CPU_Core_6_Value
        {
            get { return (double)GetValue(CPU_Core_6_Property); }
            set { SetValue(CPU_Core_6_Property, value); }
        }
        public double CPU_Core_7_Value
        {
            get { return (double)GetValue(CPU_Core_7_Property); }
            set { SetValue(CPU_Core_7_Property, value); }
        }
        public double CPU_Core_8_Value
        {
            get { return (double)GetValue(CPU_Core_8_Property); }
            set { SetValue(CPU_Core_8_Property, value); }
        }
        public double Turbo_Fan_Mode_Value
        {
            get { return (double)GetValue(Turbo_Fan_Mode_Property); }
            set { SetValue(Turbo_Fan_Mode_Property, value); }
        }
        public static DependencyProperty GPU_Clock_Property = DependencyProperty.Register("GPU_Clock_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public double GPU_Clock_Value
        {
            get { return (double)GetValue(GPU_Clock_Property); }
            set { SetValue(GPU_Clock_Property, value); }
        }
        public static DependencyProperty GPU_VRAM_Property = DependencyProperty.Register("GPU_VRAM_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public double GPU_VRAM_Value
        {
            get { return (double)GetValue(GPU_VRAM_Property); }
            set { SetValue(GPU_VRAM_Property, value); }
        }
        public static DependencyProperty Fan_1_ValueProperty = DependencyProperty.Register("Fan_1_Value", typeof(double),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public double Fan_1_Value
        {
            get { return (double)GetValue(Fan_1_ValueProperty); }
            set { SetValue(Fan_1_ValueProperty, value); }
        }
        /// <summary>
        /// String-valued properties keep their registered names as written. They go through the
        /// same empty callback as the numeric ones.
        /// </summary>
        public static DependencyProperty Tubro_ADV_Command_Property = DependencyProperty.Register("Tubro_ADV_Command_Value", typeof(string),
            typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public string Tubro_ADV_Command_Value
        {
            get { return (string)GetValue(Tubro_ADV_Command_Property); }
            set { SetValue(Tubro_ADV_Command_Property, value); }
        }
        public static DependencyProperty Tubro_ADV_Close_Command_Property = DependencyProperty.Register("Tubro_ADV_Close_Command_Value", typeof(string),
           typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public string Tubro_ADV_Close_Command_Value
        {
            get { return (string)GetValue(Tubro_ADV_Close_Command_Property); }
            set { SetValue(Tubro_ADV_Close_Command_Property, value); }
        }
        public static DependencyProperty Tubro_ADV_Default_Command_Property = DependencyProperty.Register("Tubro_ADV_Default_Command_Value", typeof(string),
           typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public string Tubro_ADV_Default_Command_Value
        {
            get { return (string)GetValue(Tubro_ADV_Default_Command_Property); }
            set { SetValue(Tubro_ADV_Default_Command_Property, value); }
        }
        public static DependencyProperty Tubro_ADV_Discard_Command_Property = DependencyProperty.Register("Tubro_ADV_Discard_Command_Value", typeof(string),
           typeof(TurboAdvancedMode_Fan19), new PropertyMetadata(new PropertyChangedCallback(OnLine_1_Changed)));
        public string Tubro_ADV_Discard_Command_Value
        {
            get { return (string)GetValue(Tubro_ADV_Discard_Command_Property); }
            set { SetValue(Tubro_ADV_Discard_Command_Property, value); }
        }
        /// <summary>
        /// Shared change callback for every dependency property above; it does nothing, so no
        /// property change triggers logic here.
        /// </summary>
        private static void OnLine_1_Changed(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// These plain wrappers hold the stock values. They must be set before any ValueChanged
        /// handler runs, because each handler compares against them.
        /// </summary>
        public int GPU_OC_Default_Core
        {
            get { return gPU_OC_Default_Core; }
            set { gPU_OC_Default_Core = value; }
        }

        public int CPU_OC_Defalut_Core
        {
            get { return cPU_OC_Defalut_Core; }
            set { cPU_OC_Defalut_Core = value; }
        }
        public int Gpu_OC_Defalut_VRAM
        {
            get { return gpu_OC_Defalut_VRAM; }
            set { gpu_OC_Defalut_VRAM = value; }
        }

        public TurboAdvancedMode_Fan19()
        {
            // FindResource throws if the key is missing, and the 'as' cast yields null if the
            // resource is another type; in either case construction fails at the next line.
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;

            // On non-N19 hardware the control collapses before InitializeComponent, so its named
            // elements stay unbuilt and no handler or Loaded hook is attached.
            if (!tuneMer.Is_N19_CPU)
            {
                this.Visibility = Visibility.Collapsed;
                return;
            }
            // Only a value of 0 enters this branch. For any other value, the control stays visible
            // but its content is never initialized and nothing is wired.
            if (tuneMer.IsSupportOC==0)
            {
                InitializeComponent();
                // Stock values are loaded before the handler calls below, so the first colouring
                // compares against real stock values rather than the field initializers.
                CPU_OC_Defalut_Core = tuneMer.BasicTurbo_OverClock.CPU_Core;
                GPU_OC_Default_Core = tuneMer.BasicTurbo_OverClock.GPU_Core;
                Gpu_OC_Defalut_VRAM = tuneMer.BasicTurbo_OverClock.GPU_VRAM;
                // Each handler is called once with null arguments to set the initial label
                // colours. The handlers never use sender or e, so the nulls are harmless. These
                // calls can also adjust neighbouring sliders if the initial values break the core
                // order.
                Fan_1_Copy2_ValueChanged(null, null);
                Fan_1_Copy4_ValueChanged(null, null);
                Fan_1_ValueChanged(null, null);
                Fan_1_Copy1_ValueChanged(null, null);
                Fan_1_Copy5_ValueChanged(null, null);
                Fan_1_Copy6_ValueChanged(null, null);
                Fan_1_Copy_ValueChanged(null, null);
                Fan_1_Copy3_ValueChanged(null, null);
                Fan_1_Copy7_ValueChanged(null, null);
                Fan_1_Copy8_ValueChanged(null, null);

                // Handlers are subscribed only after the initial calls, so adjustments made during
                // those calls do not re-enter the handlers through these subscriptions.
                Fan_1.ValueChanged += Fan_1_ValueChanged;
                Fan_1_Copy1.ValueChanged += Fan_1_Copy1_ValueChanged;
                Fan_1_Copy.ValueChanged += Fan_1_Copy_ValueChanged;
                Fan_1_Copy3.ValueChanged += Fan_1_Copy3_ValueChanged;
                Fan_1_Copy2.ValueChanged += Fan_1_Copy2_ValueChanged;
                Fan_1_Copy4.ValueChanged += Fan_1_Copy4_ValueChanged;
                Fan_1_Copy5.ValueChanged += Fan_1_Copy5_ValueChanged;
                Fan_1_Copy6.ValueChanged += Fan_1_Copy6_ValueChanged;
                Fan_1_Copy7.ValueChanged += Fan_1_Copy7_ValueChanged;
                Fan_1_Copy8.ValueChanged += Fan_1_Copy8_ValueChanged;
                // Loaded is hooked only in the overclock-supported branch, so tab preselection
                // happens only there.
                this.Loaded += TurboAdvancedMode_Fan_Loaded;
            }

        }

        /// <summary>
        /// Core 8, the last slider in the chain. It can only push core 7 upward; it has no lower
        /// neighbour to pull down.
        /// </summary>
        private void Fan_1_Copy8_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Strictly greater is red. With a stock value of 40, a value of 41 turns the label red
            // and 40 leaves it white. Colouring runs before the early returns below, so it always
            // updates.
            if (Fan_1_Copy8.Value > CPU_OC_Defalut_Core)
                uxTB_Core8.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core8.Foreground = new SolidColorBrush(Normalcolor);

            // Ordering is skipped only when both visibility flags are non-zero. If either flag is
            // 0, the chain is enforced.
            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            // While auto-save is on, the sliders move independently, and the label colour is the
            // only effect.
            if (tuneMer.IsAutoSave == true)
                return;

            // Raising core 8 above core 7 lifts core 7 to match. That fires core 7's handler,
            // which continues the lift toward core 1.
            if (Fan_1_Copy8.Value > Fan_1_Copy7.Value)
                Fan_1_Copy7.Value = Fan_1_Copy8.Value;
        }

        /// <summary>
        /// Core 7 sits between core 6 (Fan_1_Copy4) and core 8 (Fan_1_Copy8).
        /// </summary>
        private void Fan_1_Copy7_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy7.Value > CPU_OC_Defalut_Core)
                uxTB_Core7.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core7.Foreground = new SolidColorBrush(Normalcolor);

            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            if (tuneMer.IsAutoSave == true)
                return;

            // Raising core 7 above core 6 lifts core 6 to the same value.
            if (Fan_1_Copy7.Value > Fan_1_Copy4.Value)
                Fan_1_Copy4.Value = Fan_1_Copy7.Value;

            // Lowering core 7 below core 8 pulls core 8 down with it.
            if (Fan_1_Copy8.Value > Fan_1_Copy7.Value)
                Fan_1_Copy8.Value = Fan_1_Copy7.Value;
        }

        /// <summary>
        /// Opens the CPU tab (index 0) when Is_CPU_OC is 0. Otherwise it opens the GPU tab (index
        /// 1) when Is_GPU_OC is 0. If both are non-zero, the XAML selection is left alone.
        /// </summary>
        void TurboAdvancedMode_Fan_Loaded(object sender, RoutedEventArgs e)
        {
            if (tuneMer.Is_CPU_OC == 0)
            {
                listBox.SelectedIndex = 0;
                return;
            }

            if (tuneMer.Is_GPU_OC == 0)
            {
                listBox.SelectedIndex = 1;
                return;
            }
        }
        /// <summary>
        /// Core 1, the head of the chain. It has no upper neighbour, so it only pulls core 2 down.
        /// </summary>
        private void Fan_1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1.Value > CPU_OC_Defalut_Core)
                uxTB_Core1.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core1.Foreground = new SolidColorBrush(Normalcolor);

            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            if (tuneMer.IsAutoSave == true)
                return;

            // Example: cores 1 and 2 are both 45, and core 1 drops to 43. Core 2 becomes 43, and
            // its handler then lowers core 3 if needed. Each write happens only when the order is
            // strictly broken, and WPF raises ValueChanged only when the value actually changes,
            // so the cascade stops.
            if (Fan_1.Value < Fan_1_Copy1.Value)
                Fan_1_Copy1.Value = Fan_1.Value;
        }

        /// <summary>
        /// Core 2 raises core 1 when it goes above it, and lowers core 3 when it goes below it.
        /// </summary>
        private void Fan_1_Copy1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy1.Value > CPU_OC_Defalut_Core)
                uxTB_Core2.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core2.Foreground = new SolidColorBrush(Normalcolor);

            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            if (tuneMer.IsAutoSave == true)
                return;

            if (Fan_1_Copy1.Value > Fan_1.Value)
                Fan_1.Value = Fan_1_Copy1.Value;

            if (Fan_1_Copy.Value > Fan_1_Copy1.Value)
                Fan_1_Copy.Value = Fan_1_Copy1.Value;
        }

        /// <summary>
        /// GPU core slider: colour only, with no ordering and no check of the visibility or
        /// auto-save flags.
        /// </summary>
        private void Fan_1_Copy5_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy5.Value > GPU_OC_Default_Core)
                uxTB_GPU_Core.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_GPU_Core.Foreground = new SolidColorBrush(Normalcolor);
        }

        /// <summary>
        /// GPU VRAM slider: like the GPU core slider, it only recolours its label against the stock
        /// VRAM value.
        /// </summary>
        private void Fan_1_Copy6_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy6.Value > Gpu_OC_Defalut_VRAM)
                uxTB_GPU_VRAM.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_GPU_VRAM.Foreground = new SolidColorBrush(Normalcolor);
        }

        /// <summary>
        /// Core 3 keeps core 2 (Fan_1_Copy1) at or above itself and core 4 (Fan_1_Copy3) at or
        /// below itself.
        /// </summary>
        private void Fan_1_Copy_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy.Value > CPU_OC_Defalut_Core)
                uxTB_Core3.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core3.Foreground = new SolidColorBrush(Normalcolor);

            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            if (tuneMer.IsAutoSave == true)
                return;

            if (Fan_1_Copy.Value > Fan_1_Copy1.Value)
                Fan_1_Copy1.Value = Fan_1_Copy.Value;

            if (Fan_1_Copy3.Value > Fan_1_Copy.Value)
                Fan_1_Copy3.Value = Fan_1_Copy.Value;
        }

        /// <summary>
        /// Core 4 is the slider named Fan_1_Copy3, and it feeds its value to the label uxTB_Core4.
        /// </summary>
        private void Fan_1_Copy3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy3.Value > CPU_OC_Defalut_Core)
                uxTB_Core4.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core4.Foreground = new SolidColorBrush(Normalcolor);

            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            if (tuneMer.IsAutoSave == true)
                return;

            if (Fan_1_Copy3.Value > Fan_1_Copy.Value)
                Fan_1_Copy.Value = Fan_1_Copy3.Value;

            // Core 5 is the slider named Fan_1_Copy2. When core 4 drops below it, core 5 is pulled
            // down to match.
            if (Fan_1_Copy3.Value < Fan_1_Copy2.Value)
                Fan_1_Copy2.Value = Fan_1_Copy3.Value;
        }

        /// <summary>
        /// First step of applying: the warning panel replaces the overclock panel. Nothing reaches
        /// hardware until btn_apply_Copy_Click runs.
        /// </summary>
        private void btn_apply_Click(object sender, RoutedEventArgs e)
        {
            ux_Warning_Grid.Visibility = Visibility.Visible;
            ux_OC_Grid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Restores the overclock panel and hides the warning. It is reused after a confirmed
        /// apply.
        /// </summary>
        private void btn_reset_Copy1_Click(object sender, RoutedEventArgs e)
        {
            ux_OC_Grid.Visibility = Visibility.Visible;
            ux_Warning_Grid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Confirmed apply: TuneMgr commits the current overclock settings, and the view returns to
        /// the slider panel. The return step runs only after ApplyCurrentOverClock returns.
        /// </summary>
        private void btn_apply_Copy_Click(object sender, RoutedEventArgs e)
        {
            tuneMer.ApplyCurrentOverClock();
            btn_reset_Copy1_Click(null, null);
        }

        /// <summary>
        /// Core 5 raises core 4 (Fan_1_Copy3) when it goes above it, and lowers core 6
        /// (Fan_1_Copy4) when it goes below it. Example: with all cores at 45, setting core 5 to 47
        /// lifts cores 4, 3, 2 and 1 to 47 one handler at a time.
        /// </summary>
        private void Fan_1_Copy2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy2.Value > CPU_OC_Defalut_Core)
                uxTB_Core5.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core5.Foreground = new SolidColorBrush(Normalcolor);

            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            if (tuneMer.IsAutoSave == true)
                return;

            if (Fan_1_Copy2.Value > Fan_1_Copy3.Value)
                Fan_1_Copy3.Value = Fan_1_Copy2.Value;

            if (Fan_1_Copy4.Value > Fan_1_Copy2.Value)
                Fan_1_Copy4.Value = Fan_1_Copy2.Value;
        }

        /// <summary>
        /// Core 6 keeps core 5 (Fan_1_Copy2) at or above itself and core 7 (Fan_1_Copy7) at or
        /// below itself. This completes the chain between core 5 and core 7.
        /// </summary>
        private void Fan_1_Copy4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (Fan_1_Copy4.Value > CPU_OC_Defalut_Core)
                uxTB_Core6.Foreground = new SolidColorBrush(Redcolor);
            else
                uxTB_Core6.Foreground = new SolidColorBrush(Normalcolor);

            if (tuneMer.TurboAdvModeVisible != 0 && tuneMer.TurboProfileVisible != 0)
                return;

            if (tuneMer.IsAutoSave == true)
                return;

            if (Fan_1_Copy4.Value > Fan_1_Copy2.Value)
                Fan_1_Copy2.Value = Fan_1_Copy4.Value;

            if (Fan_1_Copy7.Value > Fan_1_Copy4.Value)
                Fan_1_Copy7.Value = Fan_1_Copy4.Value;
        }
    }
}
