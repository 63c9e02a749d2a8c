/*
 * Shared definitions for the program. Enums cover message boxes, file sorting, image formats,
 * views, ruler and staff layout, resampling fill and check states. Plain structs hold complex
 * samples and mirror the Windows NetBIOS control-block and adapter-status layouts: ASTAT nests an
 * ADAPTER_STATUS followed by NAME_BUFFER entries, and NCB carries command codes from NCBCONST. The
 * delegate types include SampleOptionChangedDelegate and Draw.ChangeIndex, which CustomSlider uses
 * to queue its redraws and to type its index event.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using OBDATEC.Draw;

namespace OBDATEC
{
    #region 枚举类型
    /// <summary>
    /// Chooses between the system message box and a UI-shell one.
    /// </summary>
    public enum MIVMessageBoxType       //消息框类型
    {
        System, 
        UIShell 
    }

    public enum FileSortType                //文件排序依据
    {
        BaseProName,                    //工程名称
        BaseFileName,                   //文件名
        BaseTeseDate,                   //检测日期
        BaseNon                         //不排序
    }

    public enum Apply
    {
        Wave,                 //波形
        Pile,                  //桩身强度
        All   
    }

    public enum ImageFormat
    {
        JPG,
        BMP,
        PNG,
        GIF,
        TIF,
    }

    public enum SoftType
    {
        Thickness,                     //厚度校正
        Quality,             //质量控制
        Combination,  //综合
        /// <summary>
        /// Grouting, Channel, GF and SuspiciousPointAnalyView all take Thickness's value 0, so they
        /// compare equal to it and to each other, and a switch cannot list them as separate cases.
        /// </summary>
        Grouting = Thickness,           //灌浆质量检测
        Channel = Thickness,
        GF = Thickness,
        SuspiciousPointAnalyView = Thickness
    }

    /// <summary>
    /// CustomSlider reads these through HasFlag: a dependency property whose metadata carries
    /// SampleOption queues a redraw when it changes, while None (0) never matches.
    /// </summary>
    public enum SampleMetadataOptions
    {
        None,
        SampleOption
    }

    public enum DisplayView
    {
        Main,
        Analyse,
        SingleWave
    }

    public enum EvMessageButton
    {
        OK,
        YesNo,
        YesNoCancel
    }
    public enum EvMessageImage
    {
        None,
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// 界面显示类型
    /// </summary>
    public enum ViewType
    {
        MainView,
        SpecturmView,
        AnalyView,
        ResultView
    }

    public enum StaffOrientation
    {
        Horizontal,
        Vertocal,
    }

    public enum StaffLoaction
    {
        left, right, top, bottom
    }
    public enum RulerValueOrientation
    {
        Asc, Des
    }

    public enum RulerLabelMode
    {
        NormalLabel, PSTLabel
    }

    /// <summary>
    /// 浏览方式 时域(Y轴为幅值，X轴为波形长度)、空间(Y轴为锤击号，X轴为波形长度)
    /// </summary>
    public enum LookMode
    {
        Time, Length
    }

    /// <summary>
    /// 用于重采样时，确定插值方法
    /// </summary>
    public enum FillMode
    {
        Forwardfill, Backfill, TwoWayfill, Nofill
    }

    public enum AnalyseWaveType
    {
        Wave,
        Spectrum
    }

    public enum CheckState
    {
        NoCheck,
        Checked,
        Analy,
        Suspicious
    }

    public enum ShowWinType
    {
        WaveWin,
        ReportWin
    }

    /// <summary>
    /// Numbering starts at 1, so default(SmallCellFormat) is 0 and matches neither named member.
    /// </summary>
    public enum SmallCellFormat
    {
        format1 = 1,
        format2 = 2
    }

    /// <summary>
    /// Complex number with single-precision real and imaginary parts.
    /// </summary>
    public struct compx
    {
        public float real;
        public float imag;
    }

    //获得网物理mac地址用到
    public struct ADAPTER_STATUS
    {
        /// <summary>
        /// The first six bytes marshal inline as the adapter's hardware address. The counters
        /// follow in declaration order, since C# structs default to sequential layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] adapter_address;
        public byte rev_major;
        public byte reserved0;
        public byte adapter_type;
        public byte rev_minor;
        public ushort duration;
        public ushort frmr_recv;
        public ushort frmr_xmit;
        public ushort iframe_recv_err;
        public ushort xmit_aborts;
        public uint xmit_success;
        public uint recv_success;
        public ushort iframe_xmit_err;
        public ushort recv_buff_unavail;
        public ushort t1_timeouts;
        public ushort ti_timeouts;
        public uint reserved1;
        public ushort free_ncbs;
        public ushort max_cfg_ncbs;
        public ushort max_ncbs;
        public ushort xmit_buf_unavail;
        public ushort max_dgram_size;
        public ushort pending_sess;
        public ushort max_cfg_sess;
        public ushort max_sess;
        public ushort max_sess_pkt_size;
        public ushort name_count;
    }
    /// <summary>
    /// Fields in declaration order, as in the native buffer that the adapter status fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ASTAT
    {
        /// <summary>
        /// The adapter block comes first and the name table follows it directly, so one native
        /// adapter-status buffer marshals into this struct. The 30 entries match NUM_NAMEBUF.
        /// </summary>
        public ADAPTER_STATUS adapt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public NAME_BUFFER[] NameBuff;
    }
    /// <summary>
    /// length tells how many entries at the start of lana are valid adapter numbers; the array
    /// itself always marshals as MAX_LANA bytes.
    /// </summary>
    public struct LANA_ENUM
    {
        public byte length;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.MAX_LANA)]
        public byte[] lana;
    }
    /// <summary>
    /// Each name marshals as a fixed NCBNAMSZ (16) byte field, followed by its number byte and
    /// flags byte.
    /// </summary>
    public struct NAME_BUFFER
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
        public byte[] name;
        public byte name_num;
        public byte name_flags;
    }
    /// <summary>
    /// NetBIOS network control block. ncb_command takes a code such as NCBRESET, NCBENUM or
    /// NCBASTAT; ncb_buffer and ncb_length describe the buffer that receives results such as
    /// LANA_ENUM or ASTAT; ncb_retcode reports the outcome, with NRC_GOODRET meaning success.
    /// </summary>
    public struct NCB
    {
        public byte ncb_command;
        public byte ncb_retcode;
        public byte ncb_lsn;
        public byte ncb_num;
        public IntPtr ncb_buffer;
        public ushort ncb_length;
        /// <summary>
        /// Both name fields marshal inline as exactly NCBNAMSZ bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
        public byte[] ncb_callname;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NCBNAMSZ)]
        public byte[] ncb_name;
        public byte ncb_rto;
        public byte ncb_sto;
        public IntPtr ncb_post;
        public byte ncb_lana_num;
        public byte ncb_cmd_cplt;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] ncb_reserve;
        public IntPtr ncb_event;
    }

    /// <summary>
    /// NCBNAMSZ and MAX_LANA also serve as SizeConst for the array fields above, so changing them
    /// changes the marshaled layout.
    /// </summary>
    public enum NCBCONST
    {
        NCBNAMSZ = 16, /* absolute length of a net name         */
        MAX_LANA = 254, /* lana's in range 0 to MAX_LANA inclusive */
        NCBENUM = 0x37, /* NCB ENUMERATE LANA NUMBERS               */
        NRC_GOODRET = 0x00, /* good return                              */
        NCBRESET = 0x32, /* NCB RESET - Reset the LANA and NCBs      */
        NCBASTAT = 0x33, /* NCB ADAPTER STATUS Remote Adapter        */
        NUM_NAMEBUF = 30
    }

    #endregion

    #region 委托
          //需要呼叫上层函数
    public delegate void ChangeLine(int index);
    public delegate void SwitchPileType(int indexType);
    public delegate void ChangeIndexWave();
    /// <summary>
    /// CustomSlider wraps RefreshStaff in this type to queue it with Dispatcher.BeginInvoke.
    /// </summary>
    public delegate void SampleOptionChangedDelegate();                      //显示模式若发生改变的回调
    public delegate void DoWindowBaseClosedButtonHander();
    #endregion
    namespace Draw
    {
        /// <summary>
        /// Signature of CustomSlider's ChangeWaveIndex event, placed in the nested OBDATEC.Draw
        /// namespace.
        /// </summary>
        public delegate void ChangeIndex(int index,int type);
    }
}
