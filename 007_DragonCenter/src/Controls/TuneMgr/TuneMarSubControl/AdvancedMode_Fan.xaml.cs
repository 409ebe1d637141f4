/*
 * Declares a user control that exposes four string properties and twelve double properties as WPF
 * dependency properties so they can be bound. The doubles form a VGA group and a CPU group of six
 * each. Every property is registered against this control type under the name of its CLR wrapper,
 * and all sixteen share one static change callback. The wrappers only read and write through
 * GetValue and SetValue, so the values live in the WPF property system rather than in ordinary
 * fields. The constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// AdvancedMode_Fan.xaml 的互動邏輯
    /// </summary>
    public partial class AdvancedMode_Fan : UserControl
    {
        /// <summary>
        /// Registers the string under the wrapper's own name via nameof, so XAML bindings that
        /// target Fan_ADV_Command_Value resolve to this property. No default is given in the
        /// metadata, so WPF uses the type's default and the getter returns null until something
        /// sets it.
        /// </summary>
        public static DependencyProperty Fan_ADV_Command_Property = DependencyProperty.Register(nameof(Fan_ADV_Command_Value), typeof(string), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        /// <summary>
        /// Registration names must be unique for an owner type, and WPF throws at type
        /// initialization if two Register calls reuse a name; taking nameof of distinct wrappers
        /// keeps the four command strings apart.
        /// </summary>
        public static DependencyProperty Fan_ADV_Close_Command_Property = DependencyProperty.Register(nameof(Fan_ADV_Close_Command_Value), typeof(string), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        public static DependencyProperty Fan_ADV_Default_Command_Property = DependencyProperty.Register(nameof(Fan_ADV_Default_Command_Value), typeof(string), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        public static DependencyProperty Fan_ADV_Discard_Command_Property = DependencyProperty.Register(nameof(Fan_ADV_Discard_Command_Value), typeof(string), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        /// <summary>
        /// The six VGA doubles get no default in their metadata, so each reads as 0.0 until a
        /// binding or setter assigns it.
        /// </summary>
        public static DependencyProperty Fan_VGA_Value_1_Property = DependencyProperty.Register(nameof(Fan_VGA_Value_1), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        public static DependencyProperty Fan_VGA_Value_2_Property = DependencyProperty.Register(nameof(Fan_VGA_Value_2), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        public static DependencyProperty Fan_VGA_Value_3_Property = DependencyProperty.Register(nameof(Fan_VGA_Value_3), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));
        public static DependencyProperty Fan_VGA_Value_4_Property = DependencyProperty.Register(nameof(Fan_VGA_Value_4), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));
        public static DependencyProperty Fan_VGA_Value_5_Property = DependencyProperty.Register(nameof(Fan_VGA_Value_5), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));
        public static DependencyProperty Fan_VGA_Value_6_Property = DependencyProperty.Register(nameof(Fan_VGA_Value_6), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));
        /// <summary>
        /// The CPU group mirrors the VGA group one for one, numbered 1 to 6, with the same shared
        /// callback and the same 0.0 default.
        /// </summary>
        public static DependencyProperty Fan_CPU_Value_1_Property = DependencyProperty.Register(nameof(Fan_CPU_Value_1), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        public static DependencyProperty Fan_CPU_Value_2_Property = DependencyProperty.Register(nameof(Fan_CPU_Value_2), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        public static DependencyProperty Fan_CPU_Value_3_Property = DependencyProperty.Register(nameof(Fan_CPU_Value_3), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));
        public static DependencyProperty Fan_CPU_Value_4_Property = DependencyProperty.Register(nameof(Fan_CPU_Value_4), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));
        public static DependencyProperty Fan_CPU_Value_5_Property = DependencyProperty.Register(nameof(Fan_CPU_Value_5), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));
        public static DependencyProperty Fan_CPU_Value_6_Property = DependencyProperty.Register(nameof(Fan_CPU_Value_6), typeof(double), typeof(AdvancedMode_Fan), new PropertyMetadata(OnLine_1_Changed));

        /// <summary>
        /// WPF calls this after any of the sixteen properties above changes, with the control
        /// instance as d and the old and new values in e. Setting a value equal to the current one
        /// does not trigger it. Code placed here runs for bindings, styles and animations as well
        /// as for direct sets.
        /// </summary>
        static void OnLine_1_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// These CLR wrappers serve code and XAML readability only. The binding engine calls
        /// GetValue and SetValue directly, so a check or side effect added to a getter or setter
        /// here would be skipped for bound values.
        /// </summary>
        public string Fan_ADV_Command_Value
        {
            get
            {
                return (string)GetValue(Fan_ADV_Command_Property);
            }
            set
            {
                SetValue(Fan_ADV_Command_Property, value as string);
            }
        }

        public string Fan_ADV_Close_Command_Value
        {
            get
            {
                return (string)GetValue(Fan_ADV_Close_Command_Property);
            }
            set
            {
                SetValue(Fan_ADV_Close_Command_Property, value as string);
            }
        }

        public string Fan_ADV_Default_Command_Value
        {
            get
            {
                return (string)GetValue(Fan_ADV_Default_Command_Property);
            }
            set
            {
                SetValue(Fan_ADV_Default_Command_Property, value as string);
            }
        }

        public string Fan_ADV_Discard_Command_Value
        {
            get
            {
                return (string)GetValue(Fan_ADV_Discard_Command_Property);
            }
            set
            {
                SetValue(Fan_ADV_Discard_Command_Property, value as string);
            }
        }

        /// <summary>
        /// SetValue checks the value against the registered type, so only a double can be stored
        /// here and the unboxing cast in the getter cannot fail.
        /// </summary>
        public double Fan_VGA_Value_1
        {
            get
            {
                return (double)GetValue(Fan_VGA_Value_1_Property);
            }
            set
            {
                SetValue(Fan_VGA_Value_1_Property, value);
            }
        }
        public double Fan_VGA_Value_2
        {
            get
            {
                return (double)GetValue(Fan_VGA_Value_2_Property);
            }
            set
            {
                SetValue(Fan_VGA_Value_2_Property, value);
            }
        }
        public double Fan_VGA_Value_3
        {
            get
            {
                return (double)GetValue(Fan_VGA_Value_3_Property);
            }
            set
            {
                SetValue(Fan_VGA_Value_3_Property, value);
            }
        }
        public double Fan_VGA_Value_4
        {
            get
            {
                return (double)GetValue(Fan_VGA_Value_4_Property);
            }
            set
            {
                SetValue(Fan_VGA_Value_4_Property, value);
            }
        }
        public double Fan_VGA_Value_5
        {
            get
            {
                return (double)GetValue(Fan_VGA_Value_5_Property);
            }
            set
            {
                SetValue(Fan_VGA_Value_5_Property, value);
            }
        }
        public double Fan_VGA_Value_6
        {
            get
            {
                return (double)GetValue(Fan_VGA_Value_6_Property);
            }
            set
            {
                SetValue(Fan_VGA_Value_6_Property, value);
            }
        }
        /// <summary>
        /// No coerce or validate callback is registered for any of these doubles, so a negative or
        /// NaN value is stored exactly as given.
        /// </summary>
        public double Fan_CPU_Value_1
        {
            get
            {
                return (double)GetValue(Fan_CPU_Value_1_Property);
            }
            set
            {
                SetValue(Fan_CPU_Value_1_Property, value);
            }
        }
        public double Fan_CPU_Value_2
        {
            get
            {
                return (double)GetValue(Fan_CPU_Value_2_Property);
            }
            set
            {
                SetValue(Fan_CPU_Value_2_Property, value);
            }
        }
        public double Fan_CPU_Value_3
        {
            get
            {
                return (double)GetValue(Fan_CPU_Value_3_Property);
            }
            set
            {
                SetValue(Fan_CPU_Value_3_Property, value);
            }
        }
        public double Fan_CPU_Value_4
        {
            get
            {
                return (double)GetValue(Fan_CPU_Value_4_Property);
            }
            set
            {
                SetValue(Fan_CPU_Value_4_Property, value);
            }
        }
        public double Fan_CPU_Value_5
        {
            get
            {
                return (double)GetValue(Fan_CPU_Value_5_Property);
            }
            set
            {
                SetValue(Fan_CPU_Value_5_Property, value);
            }
        }
        public double Fan_CPU_Value_6
        {
            get
            {
                return (double)GetValue(Fan_CPU_Value_6_Property);
            }
            set
            {
                SetValue(Fan_CPU_Value_6_Property, value);
            }
        }

        /// <summary>
        /// InitializeComponent loads the XAML-declared content and must run before any named
        /// element of the control is touched.
        /// </summary>
        public AdvancedMode_Fan()
        {
            InitializeComponent();
            
        }
    }
}
