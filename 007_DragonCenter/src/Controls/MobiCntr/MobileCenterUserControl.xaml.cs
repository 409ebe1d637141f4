/*
 * A WPF panel that shows the host's IPv4 addresses as a list and as a QR code, and shows one of
 * three grids for a connection status set from outside. When the panel loads and whenever the
 * network address changes, the host name is resolved and its IPv4 addresses fill both the list box
 * and m_Addresses. The addresses, joined with semicolons, are drawn by QRCoder into a GDI bitmap,
 * which is then converted into a frozen WPF image. Status changes and network refreshes are passed
 * to the UI thread through the Dispatcher, and the link animation is started and stopped as the
 * link grid's visibility changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Net;
using System.Net.NetworkInformation;

namespace Dragon_Center.Controls.MobiCntr
{
    /// <summary>
    /// MobileCenterUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MobileCenterUserControl : UserControl
    {
        // 連線狀態
        private MainWindow.SocketStatus m_currentStocketStatus;
        private Storyboard LinkStorybard;
        /// <summary>
        /// IPv4 addresses from the last refresh, kept in the same order as the list box; their
        /// joined text is the QR payload.
        /// </summary>
        private List<IPAddress> m_Addresses;

        public MainWindow.SocketStatus CurrentStocketStatus
        {
            get { return m_currentStocketStatus; }
            set
            {
                // The field is set at once on the caller's thread, while the grid switch runs
                // later on the UI thread through BeginInvoke, so callers on other threads never
                // block or touch controls.
                m_currentStocketStatus = value;

                // 如果本地的控制項發生變更，可以透過 Dispatcher 進行通知
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // 切換畫面，顯示目前的連線狀態
                    switch (value)
                    {
                        case MainWindow.SocketStatus.None:
                            {
                                NoneGrid.Visibility = Visibility.Visible;
                                LinkGrid.Visibility = Visibility.Hidden;
                                SuccessfulGrid.Visibility = Visibility.Hidden;
                            }
                            break;
                        case MainWindow.SocketStatus.Connect:
                            {
                                NoneGrid.Visibility = Visibility.Hidden;
                                LinkGrid.Visibility = Visibility.Visible;
                                SuccessfulGrid.Visibility = Visibility.Hidden;
                            }
                            break;
                        // Disconnected shows the link grid only while the toggle is checked;
                        // otherwise whichever grid is visible stays as it is, as it also does for
                        // any status not listed.
                        case MainWindow.SocketStatus.disconnected:
                            if (toggleBtn_onoff.IsChecked == true)
                            {
                                NoneGrid.Visibility = Visibility.Hidden;
                                LinkGrid.Visibility = Visibility.Visible;
                                SuccessfulGrid.Visibility = Visibility.Hidden;
                            }
                            break;
                        case MainWindow.SocketStatus.Successful:
                            {
                                NoneGrid.Visibility = Visibility.Hidden;
                                LinkGrid.Visibility = Visibility.Hidden;
                                SuccessfulGrid.Visibility = Visibility.Visible;
                            }
                            break;
                    }
                }));
            }
        }

        public MobileCenterUserControl()
        {
            InitializeComponent();

            m_Addresses = new List<IPAddress>();
            // 取得設置的 StoryBoard
            LinkStorybard = this.FindResource("LinkStoryBoard") as Storyboard;
            // Tying the storyboard to visibility means every status switch that shows LinkGrid
            // starts the animation, and every switch that hides it stops it.
            LinkGrid.IsVisibleChanged += new DependencyPropertyChangedEventHandler(LinkGrid_IsVisibleChanged);
            // Loaded fills the first address list; NetworkAddressChanged is a static event raised
            // on a thread-pool thread, which is why its handler goes through the Dispatcher.
            Loaded += new RoutedEventHandler(MobileCenterUserControl_Loaded);
            // 添加 IP 位址變更事件處理
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
        }

        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            // 如果本地的控制項發生變更，可以透過 Dispatcher 進行通知
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Both collections are cleared before refilling so the list box and m_Addresses
                // keep matching entries.
                uxIPAddressListBox.Items.Clear();
                m_Addresses.Clear();

                string strHostName = Dns.GetHostName();
                IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
                foreach (IPAddress address in ipEntry.AddressList)
                {
                    if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        uxIPAddressListBox.Items.Add(address.ToString());
                        m_Addresses.Add(address);
                    }
                }

                QR_Code_Image.Source = BitmapToBitmapImage(GenerateQRCodeImage(string.Join(";", m_Addresses)));
            }));
        }

        /// <summary>
        /// 完成控制項的建立與初始化時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobileCenterUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            uxIPAddressListBox.Items.Clear();

            string strHostName = Dns.GetHostName();            
            
            m_Addresses.Clear();
            IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);
            foreach (IPAddress address in ipEntry.AddressList)
            {
                if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    uxIPAddressListBox.Items.Add(address.ToString());
                    m_Addresses.Add(address);
                }
            }

            QR_Code_Image.Source = BitmapToBitmapImage(GenerateQRCodeImage(string.Join(";", m_Addresses)));
        }

        private void LinkGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The storyboard is begun on show and stopped on hide, so it does not run while the
            // grid is hidden.
            if (LinkGrid.IsVisible == true)
                LinkStorybard.Begin();
            else
                LinkStorybard.Stop();                
        }

        private System.Drawing.Bitmap GenerateQRCodeImage(string plainText)
        {            
            QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            // Error correction level Q is used, and the two false flags leave UTF-8 forcing and
            // the byte-order mark off; dotted IPv4 text is plain ASCII.
            QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode(plainText, QRCoder.QRCodeGenerator.ECCLevel.Q, false, false);
            QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData);
            
            // Each module is drawn as 3 pixels, black on white, and the final true adds the
            // quiet-zone border around the code.
            System.Drawing.Bitmap qrCodeImage2 = qrCode.GetGraphic(3, System.Drawing.Color.Black, System.Drawing.Color.White,true);

            return qrCodeImage2;
        }        

        /// <summary>
        /// Convert from Bitmap to ImageSource, then dispose the Bitmap
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            BitmapImage bitmapImage = new BitmapImage();
            try
            {
                // The incoming bitmap is disposed here, so callers must not use it after this
                // call; it is saved as BMP into a memory stream.
                using (bitmap)
                using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
                {
                    bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memory;
                    // OnLoad decodes the whole stream during EndInit, so the image stays valid
                    // after the stream is disposed; Freeze makes it read-only and usable across
                    // threads.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                }
            }
            catch (Exception ex)
            {
                // Errors are written to the console rather than rethrown, and the method still
                // returns the BitmapImage it created.
                Console.WriteLine(ex.Message);
            }

            return bitmapImage;
        }
    }
}
