/*
 * Shows a loading splash: a window sized to the screen's working area with a background bitmap
 * centred in it, a frame-by-frame animation, a wait message and a version label. The constructor
 * runs Init, which raises the window once and hides its taskbar button, then calls PreLoad.
 * PreLoad reads the desktop DPI setting to scale the centring offset and adds the images and
 * labels to Canvas_Image and Canvas_GIF. It places every element relative to the background's
 * top-left corner and then starts a 100 ms DispatcherTimer. Each Timer_Tick advances the shared
 * counter iImageGIFLoadCount and swaps ImageGIFLine to the next numbered PNG.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;

using System.Windows.Interop;



namespace ControlCenter_Loading
{
    public partial class MainWindow : Window
    {
        #region 当前类需使用到的参数
        /// <summary>
        /// PreLoad sets this to 1 after showing 01.png, so the first tick shows 02.png; Timer_Tick
        /// keeps it between 0 and 25.
        /// </summary>
        int iImageGIFLoadCount=-1;  //指定LOADGIF指定图片展示
        #endregion
        /// <summary>
        /// Background picture on Canvas_Image; its canvas position is the anchor for every other
        /// element.
        /// </summary>
        private System.Windows.Controls.Image ImageBG = new Image();
        /// <summary>
        /// Image whose Source Timer_Tick replaces on each tick to play the animation.
        /// </summary>
        private  System.Windows.Controls.Image ImageGIFLine= new Image();
        DispatcherTimer Timer = new DispatcherTimer();

        public MainWindow()
        {
            InitializeComponent();
            Init();

        }

        // 初始化
        void Init()
        {
            Topmost = true;
            // Setting Topmost to true and straight back to false raises the window above others
            // once without keeping it always on top.
            Topmost = false;
            ShowInTaskbar = false;
            PreLoad();
        }

        //取得命令行的第2個（index=1）參數值
        private string sReadcmdString()
        {
            string commandLine = null;
            string sLoadText = null;
            try
            {
                // Index 0 of GetCommandLineArgs is the program itself, so index 1 is the first
                // real argument; with no arguments GetValue(1) throws the IndexOutOfRangeException
                // caught below.
                commandLine = System.Environment.GetCommandLineArgs().GetValue(1).ToString();
            }
            catch (IndexOutOfRangeException e)
            {
                commandLine = null;
            }
            if ((commandLine != null) && (commandLine != ""))
            {
                sLoadText = "v " + commandLine;
            }
            else
            {
                // With a missing or empty argument the fixed default text is used, so this method
                // always returns a non-null string.
                sLoadText = "v 2.5.035";
            }
            return sLoadText;


        }

        void PreLoad()
        {
            ImageSource ImgSource = null;
            double dLeft = 0;
            double dTop=0;
            double dScal=0;  //缩放比
            double doffsetLeft=-1;
            double doffsetTop = 0; //給 file path column 做位置調整
            Label LabPleaseWait = null;
            Label LabVerNo = null;

            iImageGIFLoadCount = 1;

            //取不含工具列的螢幕大小

            int Left = System.Windows.Forms.SystemInformation.WorkingArea.Left;
            int Right = System.Windows.Forms.SystemInformation.WorkingArea.Right;
            int Top = System.Windows.Forms.SystemInformation.WorkingArea.Top;
            int Bottom = System.Windows.Forms.SystemInformation.WorkingArea.Bottom;

            this.Height = Bottom - Top; //20170613 高會抓到最底下 但因為Y 非 0，會導致 The user is attempting to perform an action through Coded UI that requires that the item is visible and that its bounding rectangle is within the bounds of the BGInfo.exe monitor.
            this.Width = Right - Left;  //故需把 高度扣掉 Y 的高度
            this.Top = Top;
            this.Left = Left;

            ImgSource = new BitmapImage(new Uri("image\\CCBG.bmp", UriKind.Relative));

            ImageBG.Source = ImgSource;
            ImageBG.Width = 450;
            ImageBG.Height = 240;
            Canvas_Image.Children.Add(ImageBG);

            //201303 為了抓到系統設定的DPI百分比
            RegistryKey DesktopKey =
                Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", false);

            if (DesktopKey != null)
            {
                if (DesktopKey.GetValue("LogPixels") != null)
                {
                    string sTemp = DesktopKey.GetValue("LogPixels").ToString();
                    double.TryParse(sTemp, out dScal);
                    // The LogPixels values 96, 120 and 144 map to scales 1.0, 1.25 and 1.5. Any
                    // other value is only divided by 100, e.g. 110 gives 1.1.
                    if (dScal==96)
                    {
                        dScal=100.0;
                    }
                    else if (dScal == 120)
                    {
                        dScal = 125.0;
                    }
                    else if (dScal == 144)
                    {
                        dScal = 150.0;
                    }
                    dScal = dScal / 100.0;
                }
                else
                    dScal = 1;
                DesktopKey.Close();
            }

            //20170525 依據目前的螢幕大小來做顯示位置的偏移

            doffsetLeft = (this.Width - ImageBG.Width) / 2 / dScal;
            // Together with the line above, this centres the 450×240 background and divides the
            // offset by the DPI scale; e.g. a 1920×1040 working area at scale 1.25 gives left
            // (1920−450)/2/1.25 = 588 and top (1040−240)/2/1.25 = 320.
            doffsetTop = (this.Height - ImageBG.Height) / 2 / dScal;

            Canvas.SetLeft(ImageBG, doffsetLeft);
            Canvas.SetTop(ImageBG, doffsetTop);
            ImageBG.Opacity = 1.0;

            // Reads the background's position back so the frame image and both labels can be
            // placed at fixed offsets from it.
            dLeft = Canvas.GetLeft(ImageBG);
            dTop = Canvas.GetTop(ImageBG);

            ImgSource =
                new BitmapImage(new Uri("image\\ControlCenter_loading_png\\01.png", UriKind.Relative));

            this.ImageGIFLine.Source = ImgSource;
            this.ImageGIFLine.Height = 80;
            this.ImageGIFLine.Width = 170;
            Canvas_GIF.Children.Add(ImageGIFLine);

            Canvas.SetLeft(ImageGIFLine, dLeft + 280);
            // The frame image sits 280 right of and 160 below the background's top-left corner,
            // inside its 450×240 area.
            Canvas.SetTop(ImageGIFLine, dTop + 120 + 40+ 0);
            Panel.SetZIndex(ImageGIFLine, 1);

            LabPleaseWait = new Label();
            LabPleaseWait.Content = "Please Wait, Control Center is starting...";
            LabPleaseWait.FontSize = 10;
            LabPleaseWait.FontFamily = new FontFamily("Arial");
            LabPleaseWait.Foreground = System.Windows.Media.Brushes.White;
            LabPleaseWait.Height = 30;
            LabPleaseWait.Width = 223;
            Canvas_GIF.Children.Add(LabPleaseWait);

            Canvas.SetLeft(LabPleaseWait, dLeft + 50);
            // The wait message sits 50 right of and 180 below the background's corner, under the
            // frame image.
            Canvas.SetTop(LabPleaseWait, dTop + 120 + 60 +0);
            Panel.SetZIndex(LabPleaseWait, 1);

            //介面顯示 Control Center Version No.
            LabVerNo = new Label();
            LabVerNo.Content = sReadcmdString() ?? "";    //若返回為null,則把轉成""空字串
            LabVerNo.FontSize = 10;
            LabVerNo.FontFamily = new FontFamily("Arial");
            LabVerNo.Foreground = System.Windows.Media.Brushes.White;
            LabVerNo.Height = 30;
            LabVerNo.Width = 55;
            Canvas_GIF.Children.Add(LabVerNo);

            Canvas.SetLeft(LabVerNo, dLeft + 390);
            // The version label sits 390 right of and 130 below the background's corner.
            Canvas.SetTop(LabVerNo, dTop + 120 + 10+ 0);
            Panel.SetZIndex(LabVerNo, 1);

            //加入讀取GIF
            //100ms 顯示一次圖
            Timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
            // Each tick of the 100 ms interval set above calls Timer_Tick to show the next frame.
            Timer.Tick += new EventHandler(Timer_Tick);
            Timer.Start();



        }


        private void Timer_Tick(object sender, EventArgs e)
        {
            string filepath = "image\\ControlCenter_loading_png\\";
            ImageSource ImgSource =null;
            iImageGIFLoadCount = iImageGIFLoadCount + 1;

            // Frame numbers below 10 get a leading zero, so 5 gives 05.png and 12 gives 12.png.
            if (iImageGIFLoadCount < 10)
                filepath = filepath + "0" + iImageGIFLoadCount + ".png";
            else
                filepath = filepath + iImageGIFLoadCount + ".png";
            ImgSource = new BitmapImage(new Uri(filepath, UriKind.Relative));

            // When the counter reaches 25 that frame is not shown and the counter drops to 0, so
            // the next tick shows 01.png again; frames 01 to 24 loop, with frame 24 held for one
            // extra tick.
            if (iImageGIFLoadCount > 24)
            {
                iImageGIFLoadCount = 0;
            }
            else
            {
                this.ImageGIFLine.Source = ImgSource;
            }

        }
    }
}
