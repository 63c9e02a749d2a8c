/*
 * Defines one shared set of WPF routed UI commands for file, printing, channel, waveform, view and
 * report actions, exposed as static read-only properties so XAML and code-behind refer to the same
 * instances. The static constructor builds every command once. Each command gets one string as
 * both its display text and its name, with this class as owner type. Only OpenFile, SaveFile, Exit
 * and Print get keyboard gestures. A command here holds no behaviour: executing it raises routed
 * Executed and CanExecute events, so nothing happens unless a CommandBinding for that exact
 * instance sits on the route from the focused element.
 */
using System.Windows.Input;
using System.Windows.Controls;
namespace OBDATEC
{
    /// <summary>
    /// Every member is static and the class keeps no per-instance state, so creating an instance
    /// gives nothing beyond the static properties.
    /// </summary>
    public class CustomCommands
    {
       
        #region File Command
        //openFile Command
        private static RoutedUICommand _openfileCommand;
        /// <summary>
        /// Backing field for CutCommand; like every private command field here it is assigned only
        /// in the static constructor and has no setter, so the reference stays fixed after type
        /// initialisation.
        /// </summary>
        private static RoutedUICommand _cutCommand;
        /// <summary>
        /// This is a separate command from the built-in ApplicationCommands.Cut, so bindings for
        /// the built-in one do not handle it, and it carries no key gesture.
        /// </summary>
        public static  RoutedUICommand CutCommand
        {
            get { return _cutCommand; }
        }
        private static RoutedUICommand _orgWaveCommand;
        /// <summary>
        /// Exposes the command created with text and name "OrgWave"; with no gesture it is raised
        /// only from a command source such as a button or menu item, or by an explicit Execute
        /// call.
        /// </summary>
        public static RoutedUICommand OrgWaveCommand
        {
            get { return _orgWaveCommand; }
        }
        private static RoutedUICommand _thinkessCommand;
        /// <summary>
        /// Returns the command stored in _thinkessCommand, whose text and name are "Thinkness";
        /// that string is what a bound menu item displays.
        /// </summary>
        public static RoutedUICommand ThinknessCommand
        {
            get { return _thinkessCommand; }
        }
        private static RoutedUICommand _2dviewCommand;
        /// <summary>
        /// Text and name are "2DView"; a MenuItem bound to it without its own Header shows that
        /// text as its caption.
        /// </summary>
        public static RoutedUICommand View2DCommand
        {
            get { return _2dviewCommand; }
        }
        private static RoutedUICommand _3dviewCommand;
        /// <summary>
        /// Companion to View2DCommand with text "3DView"; the two are distinct instances, so each
        /// needs its own CommandBinding.
        /// </summary>
        public static RoutedUICommand View3DCommand
        {
            get { return _3dviewCommand; }
        }
       /// <summary>
       /// Carries the Ctrl+Shift+O gesture set in the static constructor; the key press runs a
       /// handler only when a CommandBinding for this command is on the route from the focused
       /// element.
       /// </summary>
       public static RoutedUICommand OpenFileCommand
       {
           get { return _openfileCommand; }
       }
       //saveFile Command
       private static RoutedUICommand _savefileCommand;
       /// <summary>
       /// Carries Ctrl+Shift+S; the "Ctrl+Shift+S" string passed with the gesture is display text
       /// only, such as a menu item's gesture hint, and does not change which keys match.
       /// </summary>
       public  static RoutedUICommand SaveFileCommand
       {
           get { return _savefileCommand;}
       }
       //saveAs Command
        private static RoutedUICommand _saveasCommand;
        /// <summary>
        /// Has no gesture, unlike SaveFileCommand, so it is reachable only through a bound control
        /// or an explicit Execute call.
        /// </summary>
        public static RoutedUICommand SaveAsCommand
        {
            get { return _saveasCommand;}
        }
       //exportExcel Command
        private static RoutedUICommand _exportexcelCommand;
        /// <summary>
        /// Text and name "ExportExcel"; no gesture.
        /// </summary>
        public static RoutedUICommand ExportExcelCommand
        {
            get { return _exportexcelCommand; }
        }
       //systemSet Command
        private static RoutedUICommand _systemsetCommand;
        /// <summary>
        /// Text and name "SystemSet"; no gesture.
        /// </summary>
        public static RoutedUICommand SystemSetCommand
        {
            get { return _systemsetCommand; }
        }
        private static RoutedUICommand _recentListCommand;
        /// <summary>
        /// Its text and name are "Recent" rather than the property's own wording, so a menu item
        /// bound here displays "Recent".
        /// </summary>
        public static RoutedUICommand RecentListCommand
        {
            get { return _recentListCommand; }
        }
        //exit Command
        private static RoutedUICommand _exitCommand;
        /// <summary>
        /// Its one gesture is Control plus X with no Shift, unlike the Shift-combined gestures of
        /// OpenFile and SaveFile.
        /// </summary>
        public  static RoutedUICommand ExitCommand
        {
            get { return _exitCommand;}
        }
        #endregion
        //tab File--Ribboon
        #region Tab File
        //printSettings Command
        private static RoutedUICommand _printsettingsCommand;
        /// <summary>
        /// Print settings, preview and print are grouped together; of these three only PrintCommand
        /// has a gesture.
        /// </summary>
        public static RoutedUICommand PrintSettingsCommand
        {
            get{return _printsettingsCommand;}
        }
        //printPre Command
        private static RoutedUICommand _printpreCommand;
        /// <summary>
        /// Text and name "PrintPre"; no gesture.
        /// </summary>
        public static RoutedUICommand PrintPreCommand
        {
            get { return _printpreCommand; }
        }
        //Print Command
        private static RoutedUICommand _printCommand;
        /// <summary>
        /// Bound to Ctrl+P in the static constructor.
        /// </summary>
        public static RoutedUICommand PrintCommand
        {
            get { return _printCommand; }
        }
        #endregion

        #region Setting Command
        //generateCountInfo Command
        private static RoutedUICommand _generateCountInfoCommand;
        /// <summary>
        /// Text and name "GenerateCountInfo"; no gesture.
        /// </summary>
        public static RoutedUICommand GenerateCountInfoCommand
        {
            get { return _generateCountInfoCommand; }
        }

        //recoverCurChannel Cammand
        private static RoutedUICommand _recoverCurChannelCommand;
        /// <summary>
        /// RecoverCurChannelCommand and RecoverChannelsCommand are separate instances named
        /// "RecoverCurChannel" and "RecoverChannels", so a handler must bind each one.
        /// </summary>
        public static RoutedUICommand RecoverCurChannelCommand
        {
            get { return _recoverCurChannelCommand; }
        }
        //recoverChannels Command
        private static RoutedUICommand _recoverChannelsCommand;
        public static RoutedUICommand RecoverChannelsCommand
        {
            get { return _recoverChannelsCommand; }
        }
        #endregion

        #region WaveData Command
        //Copywave 
        private static RoutedUICommand _copywaveCommand;
        /// <summary>
        /// Text and name "CopyWave"; no gesture.
        /// </summary>
        public static RoutedUICommand CopyWaveCommand
        {
            get { return _copywaveCommand; }
        }
        //pastewave
        private static RoutedUICommand _pastewaveCommand;
        /// <summary>
        /// Its text and name are "ParseWave", so that string, not the property name, is what bound
        /// controls display and what the command's Name reports.
        /// </summary>
        public static RoutedUICommand PasteWaveCommand
        {
            get { return _pastewaveCommand; }
        }
        //moveup
        private static RoutedUICommand _moveUpCommand;
        /// <summary>
        /// The four move commands are named "MoveUp", "MoveDown", "MoveLeft" and "MoveRight" and
        /// carry no gestures.
        /// </summary>
        public static RoutedUICommand MoveUpCommand
        {
            get { return _moveUpCommand; }
        }
        //movedown
        private static RoutedUICommand _moveDownCommand;
        public static RoutedUICommand MoveDownCommand
        {
            get { return _moveDownCommand; }
        }
        //moveleft
        private static RoutedUICommand _moveLeftCommand;
        public static RoutedUICommand MoveLeftCommand
        {
            get { return _moveLeftCommand; }
        }
        //moveright
        private static RoutedUICommand _moveRigthCommand;
        /// <summary>
        /// The property keeps the spelling MoveRigth while the command's text and name are
        /// "MoveRight".
        /// </summary>
        public static RoutedUICommand MoveRigthCommand
        {
            get { return _moveRigthCommand; }
        }
        //reverce
        private static RoutedUICommand _reverceCommand;
        /// <summary>
        /// Text and name "Reverce"; no gesture.
        /// </summary>
        public static RoutedUICommand ReverceCommand
        {
            get { return _reverceCommand; }
        }
        //mainview
        private static RoutedUICommand _mainviewCommand;
        /// <summary>
        /// MainViewCommand and AnalyViewCommand are created with names "MainView" and "AnalyView";
        /// neither has a gesture.
        /// </summary>
        public static RoutedUICommand MainViewCommand
        {
            get { return _mainviewCommand; }
        }
        //analyview
        private static RoutedUICommand _analyviewCommand;
        public static RoutedUICommand AnalyViewCommand
        {
            get { return _analyviewCommand; }
        }
        //spetum
        private static RoutedUICommand _spectumCommand;
        /// <summary>
        /// Text and name "Spectum"; no gesture.
        /// </summary>
        public static RoutedUICommand SpectumCommand
        {
            get { return _spectumCommand; }
        }
        private static RoutedUICommand _fillUpCommand;
        /// <summary>
        /// The four fill commands use names that differ from their property names: FillUp is
        /// "OnWavePositiveFill", FillDown "OnWaveNagetiveFill", FillAll "OnWaveVidirectionFill" and
        /// NoFill "OnWaveNoFill".
        /// </summary>
        public static RoutedUICommand FillUpCommand
        {
            get { return _fillUpCommand; }
        }
        private static RoutedUICommand _fillDownCommand;
        public static RoutedUICommand FillDownCommand
        {
            get { return _fillDownCommand; }
        }
        private static RoutedUICommand _fillAllCommand;
        public static RoutedUICommand FillAllCommand
        {
            get { return _fillAllCommand; }
        }
        private static RoutedUICommand _noFillCommand;
        public static RoutedUICommand NoFillCommand
        {
            get { return _noFillCommand; }
        }
        //TimeRefinement
        private static RoutedUICommand _timerefinementCommand;
        /// <summary>
        /// Text and name "TimeRefinement"; no gesture.
        /// </summary>
        public static RoutedUICommand TimeRefinementCommand
        {
            get { return _timerefinementCommand; }
        }
        private static RoutedUICommand _passCommand;
        /// <summary>
        /// Text and name "Pass"; no gesture.
        /// </summary>
        public static RoutedUICommand PassCommand
        {
            get { return _passCommand; }
        }
        //SpecturmRefinementCommand
        private static RoutedUICommand _specturmrefinementCommand;
        /// <summary>
        /// Text and name "SpecturmRefinement"; no gesture.
        /// </summary>
        public static RoutedUICommand SpecturmRefinementCommand
        {
            get { return _specturmrefinementCommand; }
        }
        //report
        private static RoutedUICommand _reportCommand;
        /// <summary>
        /// Report, About, DisplaySetting, OnWord, OnPic and OnExitReport are plain commands whose
        /// text and name equal the property name without the "Command" suffix.
        /// </summary>
        public static RoutedUICommand ReportCommand
        {
            get { return _reportCommand; }
        }
        //about
        private static RoutedUICommand _aboutCommand;
        public static RoutedUICommand AboutCommand
        {
            get { return _aboutCommand; }
        }
        private static RoutedUICommand _displaySettingCommand;
        public static RoutedUICommand DisplaySettingCommand
        {
            get { return _displaySettingCommand; }
        }
        private static RoutedUICommand _onwordCommand;
        public static RoutedUICommand OnWordCommand
        {
            get { return _onwordCommand; }
        }
        private static RoutedUICommand _onpicCommand;
        public static RoutedUICommand OnPicCommand
        {
            get { return _onpicCommand; }
        }
        private static RoutedUICommand _onexitreportCommand;
        public static RoutedUICommand OnExitReportCommand
        {
            get { return _onexitreportCommand; }
        }
        #endregion

        #region //initial Command Value
        /// <summary>
        /// Runs once, before the first access to any static member, so no getter above can return
        /// null: each of the 41 fields is assigned here. The arguments are display text, command
        /// name, owner type and, for four commands, an InputGestureCollection. The order of
        /// assignments does not matter, because all of them complete before any property returns.
        /// </summary>
        static CustomCommands()
        {
            //openfile command 
            _openfileCommand = new RoutedUICommand(
                "OpenFile",
                "OpenFile",
                typeof(CustomCommands),
                new InputGestureCollection()
                {
                    new KeyGesture(Key.O, ModifierKeys.Shift|ModifierKeys.Control, "Ctrl+Shift+O")
                }               
            );
            //savefile command
            _savefileCommand = new RoutedUICommand(
                "SaveFile",
                "SaveFile",
                typeof(CustomCommands),
                new InputGestureCollection()
                {
                    new KeyGesture(Key.S, ModifierKeys.Shift|ModifierKeys.Control, "Ctrl+Shift+S")
                }
            );
            //save as command 
            _saveasCommand = new RoutedUICommand(
                "SaveAs",
                "SaveAs",
                typeof(CustomCommands)
            );
            // ExportExcel and SystemSet use the three-argument constructor, which leaves the
            // command's gesture collection empty.
            _exportexcelCommand = new RoutedUICommand(
                "ExportExcel",
                "ExportExcel",
                typeof(CustomCommands)
            );
            _systemsetCommand = new RoutedUICommand(
                "SystemSet",
                "SystemSet",
                typeof(CustomCommands)
            );
            //exit command
            _exitCommand = new RoutedUICommand(
                "Exit",
                "Exit",
                typeof(CustomCommands),
                new InputGestureCollection()
                {
                    new KeyGesture(Key.X, ModifierKeys.Control, "Ctrl+X")
                }
            );
            //recentlistcommand
            _recentListCommand = new RoutedUICommand(
                "Recent",
                "Recent",
                typeof(CustomCommands)
            );
            //printsetings command
            _printsettingsCommand = new RoutedUICommand(
                "PrintSettings",
                "PrintSettings",
                typeof(CustomCommands)
            );
            //printpre command
            _printpreCommand = new RoutedUICommand(
                "PrintPre",
                "PrintPre",
                typeof(CustomCommands)
            );
            //print command
            _printCommand = new RoutedUICommand(
                "Print",
                "Print",
                typeof(CustomCommands),
                new InputGestureCollection()
                {
                    new KeyGesture(Key.P, ModifierKeys.Control, "Ctrl+P")
                }
            );
            //generateCountInfo command
            _generateCountInfoCommand = new RoutedUICommand(
                "GenerateCountInfo",
                "GenerateCountInfo",
                typeof(CustomCommands)
            );

            //recovercurchannel command
            _recoverCurChannelCommand = new RoutedUICommand(
                "RecoverCurChannel",
                "RecoverCurChannel",
                typeof(CustomCommands)
            );
            //recoverChannels command
            _recoverChannelsCommand = new RoutedUICommand(
                "RecoverChannels",
                "RecoverChannels",
                typeof(CustomCommands)
            );
            //copywave command 
            _copywaveCommand = new RoutedUICommand(
                "CopyWave",
                "CopyWave",
                typeof(CustomCommands)
            );
            //pasteWave command
            _pastewaveCommand = new RoutedUICommand(
                "ParseWave",
                "ParseWave",
                typeof(CustomCommands)
            );
            // The move, reverse, view and spectrum commands below all use the three-argument
            // constructor, so none has a key gesture.
            _moveUpCommand = new RoutedUICommand(
                "MoveUp",
                "MoveUp",
                typeof(CustomCommands)
            );
            _moveDownCommand = new RoutedUICommand(
                "MoveDown",
                "MoveDown",
                typeof(CustomCommands)
            );
            _moveLeftCommand = new RoutedUICommand(
                "MoveLeft",
                "MoveLeft",
                typeof(CustomCommands)
            );
            _moveRigthCommand = new RoutedUICommand(
                "MoveRight",
                "MoveRight",
                typeof(CustomCommands)
            );
            _reverceCommand = new RoutedUICommand(
                "Reverce",
                "Reverce",
                typeof(CustomCommands)
            );
            _mainviewCommand = new RoutedUICommand(
                "MainView",
                "MainView",
                typeof(CustomCommands)
            );
            _analyviewCommand = new RoutedUICommand(
                "AnalyView",
                "AnalyView",
                typeof(CustomCommands)
            );
            _spectumCommand = new RoutedUICommand(
                "Spectum",
                "Spectum",
                typeof(CustomCommands)
            );
            // The fill commands' text is the "OnWave..." string, so a bound menu item shows, for
            // example, "OnWavePositiveFill" rather than "FillUp".
            _fillUpCommand = new RoutedUICommand(
                "OnWavePositiveFill",
                "OnWavePositiveFill",
                typeof(CustomCommands)
            );
             _fillDownCommand = new RoutedUICommand(
                "OnWaveNagetiveFill",
                "OnWaveNagetiveFill",
                typeof(CustomCommands)
            );
             _fillAllCommand = new RoutedUICommand(
                "OnWaveVidirectionFill",
                "OnWaveVidirectionFill",
                typeof(CustomCommands)
            );
             _noFillCommand = new RoutedUICommand(
                "OnWaveNoFill",
                "OnWaveNoFill",
                typeof(CustomCommands)
            );
             _timerefinementCommand = new RoutedUICommand(
                 "TimeRefinement",
                 "TimeRefinement",
                 typeof(CustomCommands)
             );
             _passCommand = new RoutedUICommand(
                 "Pass",
                 "Pass",
                 typeof(CustomCommands)
             );
             _specturmrefinementCommand = new RoutedUICommand(
                 "SpecturmRefinement",
                 "SpecturmRefinement",
                 typeof(CustomCommands)
             );
             _reportCommand = new RoutedUICommand(
                 "Report",
                 "Report",
                 typeof(CustomCommands)
             );
             _aboutCommand = new RoutedUICommand(
                 "About",
                 "About",
                 typeof(CustomCommands)
             );
             // Cut, OrgWave, Thinkness and the 2D and 3D view commands are assigned late in the
             // constructor, which is harmless since every assignment finishes before any property
             // is read.
             _cutCommand = new RoutedUICommand(
                 "Cut",
                 "Cut",
                 typeof(CustomCommands)
             );
             _orgWaveCommand = new RoutedUICommand(
                 "OrgWave",
                 "OrgWave",
                 typeof(CustomCommands)
             );
             _thinkessCommand = new RoutedUICommand(
                 "Thinkness",
                 "Thinkness",
                 typeof(CustomCommands)
             );
             _2dviewCommand = new RoutedUICommand(
                 "2DView",
                 "2DView",
                 typeof(CustomCommands)
             );
             _3dviewCommand = new RoutedUICommand(
                 "3DView",
                 "3DView",
                 typeof(CustomCommands)
             );
             // The last four commands, like every one created after Print, have no gestures.
             _displaySettingCommand = new RoutedUICommand(
                 "DisplaySetting",
                 "DisplaySetting",
                 typeof(CustomCommands)
             );
             _onwordCommand = new RoutedUICommand(
                 "OnWord",
                 "OnWord",
                 typeof(CustomCommands)
             );
             _onpicCommand = new RoutedUICommand(
                 "OnPic",
                 "OnPic",
                 typeof(CustomCommands)
             );
             _onexitreportCommand = new RoutedUICommand(
                 "OnExitReport",
                 "OnExitReport",
                 typeof(CustomCommands)
             );

        }
        #endregion
    }
    
  
}
