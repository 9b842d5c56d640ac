/*
 * Builds bindable key models for an on-screen shortcut keyboard from XML layout files. ViewModel's
 * parameterless constructor asks KeyboardHandler for a default layout path, falls back to a fixed
 * path when that is null, and fills USRectangles_Raptor through LoadKeyboardLayout.
 * LoadKeyboardStyle can preload one RectangleViewModel collection per path. ChangeKeyboardStyle
 * later hands back the cached collection whose path matches, or the default collection otherwise.
 * LoadKeyboardLayout turns each child of ROOT/KeyLayout into one RectangleViewModel, whose
 * constructor converts XML margins into label offsets and builds a comma-joined tag. Each
 * RectangleViewModel property raises PropertyChanged only when the assigned value differs from the
 * stored one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using System.Xml;

namespace CDPOSKShortcuts
{    
    /// <summary>
    /// One key on the layout: its position, the outer box's size and colour, and up to three text
    /// labels, each with a size, offset, colour and style name. It also holds the key's flag, name,
    /// word and tag strings. Values are normally set once by the long constructor, and later
    /// changes through the properties notify bindings.
    /// </summary>
    public class RectangleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// x and y back X and Y, which neither constructor sets, so they stay 0 unless assigned
        /// later. The key's layout position lives in canvas_x and canvas_y.
        /// </summary>
        double x = 0;
        double y = 0;
        double canvas_x = 0;
        double canvas_y = 0;
        double borderwidth = 0;
        double borderheight = 0;
        double v_width_Canvasleft = 0;
        double v_width_Canvastop = 0;
        double outerwidth = 0;
        double outerheight = 0;
        double innerwidth = 0;
        double innerheight = 0;
        /// <summary>
        /// The _2 and _3 suffixes mirror the unsuffixed fields for the second and third label.
        /// </summary>
        double innerfontwidth = 0;
        double innerfontwidth_2 = 0;
        double innerfontwidth_3 = 0;
        double innerfontheight = 0;
        double innerfontheight_2 = 0;
        double innerfontheight_3 = 0;
        /// <summary>
        /// These are label offsets that the constructor has already converted from margins, not the
        /// raw margins from the XML.
        /// </summary>
        double innerfontwidth_Canvasleft = 0;
        double innerfontwidth_Canvasleft_2 = 0;
        double innerfontwidth_Canvasleft_3 = 0;
        double innerfontwidth_Canvastop = 0;
        double innerfontwidth_Canvastop_2 = 0;
        double innerfontwidth_Canvastop_3 = 0;
        System.Windows.Media.Color fontcolor;
        System.Windows.Media.Color fontcolor_2;
        System.Windows.Media.Color fontcolor_3;
        System.Windows.Media.Color color;
        System.Windows.Media.Color outercolor;
        /// <summary>
        /// These string fields are public, so writing one directly skips the matching property
        /// setter and raises no PropertyChanged. Bound controls will not see such a change.
        /// </summary>
        public String enable;
        public String selectedRectStyle;
        public String outerRectStyle;
        public String innerRectStyle;
        public String innerStyle;
        public String innerStyle_2;
        public String innerStyle_3;
        System.Windows.Point connectorHotspot;
        public String name;
        public String word;      
        public String keytag;
        public String stroke;
        public String radiusx;
        public String radiusy;

        /// <summary>
        /// Leaves every number at 0, every colour at the default with all channels 0, and every
        /// string null.
        /// </summary>
        public RectangleViewModel() { }

        /// <summary>
        /// Copies parsed key data into fields and derives each label's offset from the outer size
        /// and that label's margins. It also builds KeyTag. Arguments are positional, so
        /// LoadKeyboardLayout must pass them in exactly this order. Fields are written directly,
        /// which raises no events, except the label 2 and 3 styles.
        /// </summary>
        public RectangleViewModel(double x, double y, string selectedRectStyle,
                               double borderwidth, double borderheight,
                               string hotkey, string outerRectStyle, double outerwidth, double outerheight,System.Windows.Media.Color outercolor_,
                               string innerRectStyle,double innerwidth,double innerheight,System.Windows.Media.Color color,
                               string innerStyle,double innerfontwidth,double innerfontheight,double innerFont_top_margin, double innerFont_left_margin, System.Windows.Media.Color fontcolor,
                               string enable_, string name,string word_,
                               string InnerFont_style_2, double InnerFont_width_2, double InnerFont2_height, double InnerFont2_top_margin, double InnerFont2_left_margin, System.Windows.Media.Color font2_color,
                               string InnerFont_style_3, double InnerFont_width_3, double InnerFont3_height, double InnerFont3_top_margin, double InnerFont3_left_margin, System.Windows.Media.Color font3_color)
        {
            // The key's position goes to Canvas_x and Canvas_y; X and Y are left at 0.
            this.canvas_x = x;
            this.canvas_y = y;

            this.enable = enable_;
            this.name = name;
            this.word = word_;

            // Borderwidth and Borderheight take the outer box size, so the transparent border and
            // the outer box start out the same size.
            this.borderwidth = outerwidth;
            this.borderheight = outerheight;

            this.outerwidth = outerwidth;
            this.outerheight = outerheight;

            this.innerfontwidth = innerfontwidth;
            this.innerfontheight = innerfontheight;

            innerfontwidth_2 = InnerFont_width_2;
            innerfontheight_2 = InnerFont2_height;

            innerfontwidth_3 = InnerFont_width_3;
            innerfontheight_3 = InnerFont3_height;

            // Each offset is the label's margin added to -outerwidth/2 or -outerheight/2, which
            // are the outer box's left and top edges when measured from its centre. Example:
            // outerwidth 60 with left margin 10 gives -30 + 10 = -20, and outerheight 40 with top
            // margin 5 gives -20 + 5 = -15.
            innerfontwidth_Canvasleft = -outerwidth / 2 + innerFont_left_margin;
            innerfontwidth_Canvastop = -outerheight / 2 + innerFont_top_margin;
            innerfontwidth_Canvasleft_2 = -outerwidth / 2 + InnerFont2_left_margin;
            innerfontwidth_Canvastop_2 = -outerheight / 2 + InnerFont2_top_margin;
            innerfontwidth_Canvasleft_3 = -outerwidth / 2 + InnerFont3_left_margin;
            innerfontwidth_Canvastop_3 = -outerheight / 2 + InnerFont3_top_margin;

            this.outercolor = outercolor_;
            this.fontcolor = fontcolor;
            this.fontcolor_2 = font2_color;
            this.fontcolor_3 = font3_color;
            // Joins five values with commas in this order: enable, word, name, hotkey, outer
            // width. Example: "1", "Copy", "Key_C", "Ctrl+C" and 60 give "1,Copy,Key_C,Ctrl+C,60".
            // A null piece leaves nothing between its commas.
            this.keytag = enable_ + "," + word_ + "," + name + "," + hotkey + "," + outerwidth;
            // SelectedRectStyle starts out equal to the outer style.
            this.selectedRectStyle = outerRectStyle;
            this.outerRectStyle = outerRectStyle;
            this.innerStyle = innerStyle;
            // These two go through the property setters and so raise PropertyChanged. During
            // construction no handler can be subscribed yet, so nothing is notified.
            this.InnerStyle_2 = InnerFont_style_2;
            this.InnerStyle_3 = InnerFont_style_3;

            // Contains is an ordinal, case-sensitive match anywhere in the name. Only such keys
            // get a hex stroke colour string and corner radii of "5"; for every other key, Stroke,
            // RadiusX and RadiusY stay null.
            if (name.Contains("OutRect_triangle"))
            {
                stroke = "#FF696969";
                radiusx = "5";
                radiusy = "5";
            }
        }

        /// <summary>
        /// Every setter in this class follows this pattern. It returns early when the new value
        /// equals the stored one, so bindings are not refreshed for nothing; otherwise it stores
        /// the value and raises PropertyChanged with the property's name. That string must match
        /// the property name exactly or bindings miss the update. For doubles, NaN never equals
        /// itself, so assigning NaN always raises the event.
        /// </summary>
        public double X
        {
            get { return x; }
            set
            {
                if (x == value) return;
                x = value;
                OnPropertyChanged("X");
            }
        }

        public double Y
        {
            get { return y; }
            set
            {
                if (y == value) return;
                y = value;
                OnPropertyChanged("Y");
            }
        }

        /// <summary>
        /// Canvas_x and Canvas_y carry the key's position from the layout XML's position_x and
        /// position_y attributes.
        /// </summary>
        public double Canvas_x
        {
            get { return canvas_x; }
            set
            {
                if (canvas_x == value) return;
                canvas_x = value;
                OnPropertyChanged("Canvas_x");
            }
        }

        public double Canvas_y
        {
            get { return canvas_y; }
            set
            {
                if (canvas_y == value) return;
                canvas_y = value;
                OnPropertyChanged("Canvas_y");
            }
        }

        public double Borderwidth//透明邊框width && 游標區塊width
        {
            get { return borderwidth; }
            set
            {
                if (borderwidth == value) return;
                borderwidth = value;
                OnPropertyChanged("Borderwidth");
            }
        }

        public double Borderheight//透明邊框height && 游標區塊height
        {
            get { return borderheight; }
            set
            {
                if (borderheight == value) return;
                borderheight = value;
                OnPropertyChanged("Borderheight");
            }
        }

        /// <summary>
        /// Neither constructor assigns V_width_Canvasleft or V_width_Canvastop, so both stay 0
        /// until something sets them.
        /// </summary>
        public double V_width_Canvasleft//游標區塊x
        {
            get { return v_width_Canvasleft; }
            set
            {
                if (v_width_Canvasleft == value) return;
                v_width_Canvasleft = value;
                OnPropertyChanged("V_width_Canvasleft");
            }
        }

        public double V_width_Canvastop//游標區塊y
        {
            get { return v_width_Canvastop; }
            set
            {
                if (v_width_Canvastop == value) return;
                v_width_Canvastop = value;
                OnPropertyChanged("V_width_Canvastop");
            }
        }

        /// <summary>
        /// Outerwidth and Outerheight are read once by the constructor to compute the label
        /// offsets; changing them afterwards moves no label.
        /// </summary>
        public double Outerwidth//外框width
        {
            get { return outerwidth; }
            set
            {
                if (outerwidth == value) return;
                outerwidth = value;
                OnPropertyChanged("Outerwidth");
            }
        }

        public double Outerheight//外框height
        {
            get { return outerheight; }
            set
            {
                if (outerheight == value) return;
                outerheight = value;
                OnPropertyChanged("Outerheight");
            }
        }

        /// <summary>
        /// The long constructor does not set Innerwidth or Innerheight, so they stay 0 unless
        /// assigned.
        /// </summary>
        public double Innerwidth//內框width
        {
            get { return innerwidth; }
            set
            {
                if (innerwidth == value) return;
                innerwidth = value;
                OnPropertyChanged("Innerwidth");
            }
        }

        public double Innerheight//內框height
        {
            get { return innerheight; }
            set
            {
                if (innerheight == value) return;
                innerheight = value;
                OnPropertyChanged("Innerheight");
            }
        }

        /// <summary>
        /// Size of the first label. LoadKeyboardLayout fills it from the width and height of the
        /// key node's second child, at index 1.
        /// </summary>
        public double Innerfontwidth//文字內框width
        {
            get { return innerfontwidth; }
            set
            {
                if (innerfontwidth == value) return;
                innerfontwidth = value;
                OnPropertyChanged("Innerfontwidth");
            }
        }

        /// <summary>
        /// Size of the second label, taken from the child at index 2 by LoadKeyboardLayout.
        /// </summary>
        public double Innerfontwidth_2//文字內框width
        {
            get { return innerfontwidth_2; }
            set
            {
                if (innerfontwidth_2 == value) return;
                innerfontwidth_2 = value;
                OnPropertyChanged("Innerfontwidth_2");
            }
        }

        /// <summary>
        /// Size of the third label, taken from the child at index 3.
        /// </summary>
        public double Innerfontwidth_3//文字內框width
        {
            get { return innerfontwidth_3; }
            set
            {
                if (innerfontwidth_3 == value) return;
                innerfontwidth_3 = value;
                OnPropertyChanged("Innerfontwidth_3");
            }
        }

        public double Innerfontheight//文字內框height
        {
            get { return innerfontheight; }
            set
            {
                if (innerfontheight == value) return;
                innerfontheight = value;
                OnPropertyChanged("Innerfontheight");
            }
        }

        public double Innerfontheight_2//文字內框height
        {
            get { return innerfontheight_2; }
            set
            {
                if (innerfontheight_2 == value) return;
                innerfontheight_2 = value;
                OnPropertyChanged("Innerfontheight_2");
            }
        }

        public double Innerfontheight_3//文字內框height
        {
            get { return innerfontheight_3; }
            set
            {
                if (innerfontheight_3 == value) return;
                innerfontheight_3 = value;
                OnPropertyChanged("Innerfontheight_3");
            }
        }

        /// <summary>
        /// Computed once in the constructor as -Outerwidth/2 plus the left margin. It is not
        /// recomputed when Outerwidth changes later.
        /// </summary>
        public double Innerfontwidth_Canvasleft//文字內框x
        {
            get { return innerfontwidth_Canvasleft; }
            set
            {
                if (innerfontwidth_Canvasleft == value) return;
                innerfontwidth_Canvasleft = value;
                OnPropertyChanged("Innerfontwidth_Canvasleft");
            }
        }

        public double Innerfontwidth_Canvasleft_2//文字內框x
        {
            get { return innerfontwidth_Canvasleft_2; }
            set
            {
                if (innerfontwidth_Canvasleft_2 == value) return;
                innerfontwidth_Canvasleft_2 = value;
                OnPropertyChanged("Innerfontwidth_Canvasleft_2");
            }
        }

        public double Innerfontwidth_Canvasleft_3//文字內框x
        {
            get { return innerfontwidth_Canvasleft_3; }
            set
            {
                if (innerfontwidth_Canvasleft_3 == value) return;
                innerfontwidth_Canvasleft_3 = value;
                OnPropertyChanged("Innerfontwidth_Canvasleft_3");
            }
        }

        /// <summary>
        /// Computed once as -Outerheight/2 plus the top margin. Like the left offsets, it ignores
        /// later changes to Outerheight.
        /// </summary>
        public double Innerfontwidth_Canvastop//文字內框y
        {
            get { return innerfontwidth_Canvastop; }
            set
            {
                if (innerfontwidth_Canvastop == value) return;
                innerfontwidth_Canvastop = value;
                OnPropertyChanged("Innerfontwidth_Canvastop");
            }
        }

        public double Innerfontwidth_Canvastop_2//文字內框y
        {
            get { return innerfontwidth_Canvastop_2; }
            set
            {
                if (innerfontwidth_Canvastop_2 == value) return;
                innerfontwidth_Canvastop_2 = value;
                OnPropertyChanged("Innerfontwidth_Canvastop_2");
            }
        }

        public double Innerfontwidth_Canvastop_3//文字內框y
        {
            get { return innerfontwidth_Canvastop_3; }
            set
            {
                if (innerfontwidth_Canvastop_3 == value) return;
                innerfontwidth_Canvastop_3 = value;
                OnPropertyChanged("Innerfontwidth_Canvastop_3");
            }
        }

        /// <summary>
        /// The long constructor does not set Color, so it keeps the all-zero default until
        /// assigned.
        /// </summary>
        public System.Windows.Media.Color Color//游標區塊color
        {
            get { return color; }
            set
            {
                if (color == value) return;
                color = value;
                OnPropertyChanged("Color");
            }
        }

        /// <summary>
        /// Colour comparison uses Color's value equality, so assigning an equal colour raises
        /// nothing. Triangle keys always get alpha 0 here from LoadKeyboardLayout.
        /// </summary>
        public System.Windows.Media.Color Outercolor//透明邊框color
        {
            get { return outercolor; }
            set
            {
                if (outercolor == value) return;
                outercolor = value;
                OnPropertyChanged("Outercolor");
            }
        }

        /// <summary>
        /// Each label colour comes from that label node's color_a, color_r, color_g and color_b
        /// attributes, read by LoadKeyboardLayout.
        /// </summary>
        public System.Windows.Media.Color Fontcolor//文字內框font-color
        {
            get { return fontcolor; }
            set
            {
                if (fontcolor == value) return;
                fontcolor = value;
                OnPropertyChanged("Fontcolor");
            }
        }

        public System.Windows.Media.Color Fontcolor_2//文字內框font-color
        {
            get { return fontcolor_2; }
            set
            {
                if (fontcolor_2 == value) return;
                fontcolor_2 = value;
                OnPropertyChanged("Fontcolor_2");
            }
        }

        public System.Windows.Media.Color Fontcolor_3//文字內框font-color
        {
            get { return fontcolor_3; }
            set
            {
                if (fontcolor_3 == value) return;
                fontcolor_3 = value;
                OnPropertyChanged("Fontcolor_3");
            }
        }

        /// <summary>
        /// Holds the XML Enable attribute text exactly as read; nothing here parses it into a
        /// boolean.
        /// </summary>
        public String Enable//旗標
        {
            get { return enable; }
            set
            {
                if (enable == value) return;
                enable = value;
                OnPropertyChanged("Enable");
            }
        }

        /// <summary>
        /// Style names are plain strings. The long constructor fills SelectedRectStyle,
        /// OuterRectStyle and the three label styles, while InnerRectStyle stays null.
        /// </summary>
        public string SelectedRectStyle
        {
            get { return selectedRectStyle; }
            set
            {
                if (selectedRectStyle == value) return;
                selectedRectStyle = value;
                OnPropertyChanged("SelectedRectStyle");
            }
        }

        public string OuterRectStyle
        {
            get { return outerRectStyle; }
            set
            {
                if (outerRectStyle == value) return;
                outerRectStyle = value;
                OnPropertyChanged("OuterRectStyle");
            }
        }

        public string InnerRectStyle
        {
            get { return innerRectStyle; }
            set
            {
                if (innerRectStyle == value) return;
                innerRectStyle = value;
                OnPropertyChanged("InnerRectStyle");
            }
        }

        public string InnerStyle
        {
            get { return innerStyle; }
            set
            {
                if (innerStyle == value) return;
                innerStyle = value;
                OnPropertyChanged("InnerStyle");
            }
        }

        public string InnerStyle_2
        {
            get { return innerStyle_2; }
            set
            {
                if (innerStyle_2 == value) return;
                innerStyle_2 = value;
                OnPropertyChanged("InnerStyle_2");
            }
        }

        public string InnerStyle_3
        {
            get { return innerStyle_3; }
            set
            {
                if (innerStyle_3 == value) return;
                innerStyle_3 = value;
                OnPropertyChanged("InnerStyle_3");
            }
        }

        /// <summary>
        /// Neither constructor sets ConnectorHotspot. Point equality compares X and Y, so
        /// reassigning the same point raises nothing.
        /// </summary>
        public System.Windows.Point ConnectorHotspot
        {
            get { return connectorHotspot; }
            set
            {
                if (connectorHotspot == value) return;
                connectorHotspot = value;
                OnPropertyChanged("ConnectorHotspot");
            }
        }

        /// <summary>
        /// The constructor checks this name for OutRect_triangle, but renaming a key later does not
        /// update Stroke or the radii.
        /// </summary>
        public String Name//對應按鍵名稱
        {
            get { return name; }
            set
            {
                if (name == value) return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public String Word//單字
        {
            get { return word; }
            set
            {
                if (word == value) return;
                word = value;
                OnPropertyChanged("Word");
            }
        }

        /// <summary>
        /// The constructor builds KeyTag once. Setting Word, Name or Enable afterwards does not
        /// rebuild it.
        /// </summary>
        public String KeyTag//可讀值
        {
            get { return keytag; }
            set
            {
                if (keytag == value) return;
                keytag = value;
                OnPropertyChanged("KeyTag");
            }
        }

        /// <summary>
        /// These strings stay null unless the key's name contained OutRect_triangle at construction
        /// or they are set later.
        /// </summary>
        public String Stroke
        {
            get
            {
                return stroke;
            }
            set
            {
                if (stroke == value) return;
                stroke = value;
                OnPropertyChanged("Stroke");
            }

        }

        public String RadiusX
        {
            get
            {
                return radiusx;
            }
            set
            {
                if (radiusx == value) return;
                radiusx = value;
                OnPropertyChanged("RadiusX");
            }

        }

        public String RadiusY
        {
            get
            {
                return radiusy;
            }
            set
            {
                if (radiusy == value) return;
                radiusy = value;
                OnPropertyChanged("RadiusY");
            }

        }

        /// <summary>
        /// Raises PropertyChanged synchronously on the calling thread when a handler is subscribed;
        /// with no handlers it does nothing.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Owns the layouts: a default key collection loaded at construction, and an optional cache of
    /// preloaded collections keyed by XML path.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        #region 變數
        /// <summary>
        /// Supplies the default layout path. Only the parameterless constructor creates it.
        /// </summary>
        KeyboardHandler keyH;
        /// <summary>
        /// Static, so all ViewModel instances share it, and each parameterless construction
        /// replaces it.
        /// </summary>
        private static Utilities _utilities;
        /// <summary>
        /// No shown method reads or fills this collection.
        /// </summary>
        ObservableCollection<RectangleViewModel> USrectangles = new ObservableCollection<RectangleViewModel>();//USます情報
        /// <summary>
        /// The default layout collection, exposed as USRectangles_Raptor. The field initializer
        /// creates it empty even when ViewModel(string) is used.
        /// </summary>
        ObservableCollection<RectangleViewModel> USrectangles_Raptor = new ObservableCollection<RectangleViewModel>();//USます情報
        /// <summary>
        /// Null until LoadKeyboardStyle runs. ChangeKeyboardStyle copes with that through its
        /// catch.
        /// </summary>
        List<keyboard_Style_setting> list_keyboard_Style_setting;

        /// <summary>
        /// Pairs one loaded collection with the exact path string it came from; ChangeKeyboardStyle
        /// matches on that string.
        /// </summary>
        public class keyboard_Style_setting
        {
            public ObservableCollection<RectangleViewModel> rectangles;
            public String Style_xml_path = string.Empty;
        }

        #endregion

        /// <summary>
        /// GetTaskWindows runs before the default path is read from keyH. If the chosen file is
        /// missing or is not well-formed XML, XmlDocument.Load throws and the exception leaves this
        /// constructor.
        /// </summary>
        public ViewModel()
        {
            _utilities = new Utilities();
            keyH = new KeyboardHandler();
            keyH.GetTaskWindows();

            var defaultKeyboardStyle = keyH.DefaultKeyboardStyle_XML;
            // Only a null path selects the fixed fallback file.
            if (defaultKeyboardStyle == null)
                defaultKeyboardStyle = "C:\\ProgramData\\OEM\\ConceptD Palette\\CDPKBshortcut\\ShortCutKey_file\\PS\\Default.xaml";


            // Keys are appended to the field collection, which is still empty at this point.
            LoadKeyboardLayout(defaultKeyboardStyle, USrectangles_Raptor);
        }

        /// <summary>
        /// Plain settings holder whose fields start as empty strings, 0 and false.
        /// </summary>
        public class Virtualkeyboard_setting
        {
            public String xml_name = string.Empty;
            public String receive_hotkey = string.Empty;
            public int send_hotkey = 0;
            public bool keyDown = false;
            public bool keyUp = false;
        }

        //  Create the OnPropertyChanged method to raise the event
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        /// Loads nothing and leaves keyH and the style cache unset. USRectangles_Raptor exists but
        /// stays empty, so ChangeKeyboardStyle then returns that empty collection.
        /// </summary>
        public ViewModel(string initial) { }

        /// <summary>
        /// Returns the live collection rather than a copy, so callers see later additions and can
        /// modify it.
        /// </summary>
        public ObservableCollection<RectangleViewModel> USRectangles_Raptor
        {
            get { return USrectangles_Raptor; }
        }

        //改變實體USkeyboardStyle
        public void LoadKeyboardStyle(List<string> virtualkeyboard_Setting)
        {
            // The old cache is discarded before the loop. If a load throws, the exception leaves
            // this method and the new list keeps only the styles loaded before it. A null argument
            // throws on Count with the cache already emptied.
            list_keyboard_Style_setting = new List<keyboard_Style_setting>();
            for (int i = 0; i < virtualkeyboard_Setting.Count; i++)
            {
                keyboard_Style_setting keyboardStyle = new keyboard_Style_setting();
                ObservableCollection<RectangleViewModel> rectangles = new ObservableCollection<RectangleViewModel>();
                // Each path gets its own new collection, so styles never share RectangleViewModel
                // instances. A duplicate path is loaded twice, and ChangeKeyboardStyle only ever
                // returns the first copy.
                LoadKeyboardLayout(virtualkeyboard_Setting[i], rectangles);
                keyboardStyle.rectangles = rectangles;
                keyboardStyle.Style_xml_path = virtualkeyboard_Setting[i];
                list_keyboard_Style_setting.Add(keyboardStyle);
            }
        }

        //改變virtual US Style
        public ObservableCollection<RectangleViewModel> ChangeKeyboardStyle(string xml_path)
        {
            try
            {
                for (int i = 0; i < list_keyboard_Style_setting.Count; i++)
                {
                    if (list_keyboard_Style_setting[i].Style_xml_path.Equals(xml_path))
                        return list_keyboard_Style_setting[i].rectangles;
                }
                return USRectangles_Raptor;
            }
            catch
            {
                return USRectangles_Raptor;
            }
        }

        //讀取Keyboard Layout XML
        public void LoadKeyboardLayout(string keyboardstyle_XML, ObservableCollection<RectangleViewModel> rectangles_Raptor)
        {
            XmlDocument xml = new XmlDocument();

            // Throws before any key is added if the file cannot be opened or parsed.
            xml.Load(keyboardstyle_XML);

            int color_a, color_r, color_g, color_b;
            int clr_color_a, clr_color_r, clr_color_g, clr_color_b;
            int innerFont_color_a, innerFont_color_r, innerFont_color_g, innerFont_color_b;
            int innerFont2_color_a, innerFont2_color_r, innerFont2_color_g, innerFont2_color_b;
            int innerFont3_color_a, innerFont3_color_r, innerFont3_color_g, innerFont3_color_b;

            double position_x, position_y;
            // SelectSingleNode returns null when ROOT/KeyLayout is absent, and ChildNodes then
            // throws outside the per-key try. Comment nodes also appear among the children; their
            // Attributes is null, so they fail inside the try and are skipped.
            foreach (XmlNode childrenNode in xml.SelectSingleNode("ROOT/KeyLayout").ChildNodes)
            {
                // An exception for one key skips only that key; keys already added stay. Causes
                // include a missing attribute, an unparsable number, or fewer than four child
                // nodes.
                try
                {
                    string _selectedRectStyle = "";
                    string _outerRectStyle = "";
                    string _innerRectStyle = "";
                    string _innerStyle = "";
                    string _innerStyle_2 = "";
                    string _innerStyle_3 = "";
                    String enableStatus = "";
                    String name = "";
                    String word = "";
                    String hotkey = "";
                    double rectWidth, rectHeight;
                    double clrWidth, clrHeight;
                    double innerWidth, innerHeight;
                    double innerfontWidth_2, innerfontHeight_2, innerfontWidth_3, innerfontHeight_3;
                    double innerFont_top_margin, innerFont_left_margin, innerFont_top_margin_2, innerFont_left_margin_2, innerFont_top_margin_3, innerFont_left_margin_3;

                    // Parsing with InvariantCulture means "12.5" reads as twelve and a half
                    // whatever the machine's locale.
                    position_x = Double.Parse(childrenNode.Attributes.GetNamedItem("position_x").Value, System.Globalization.CultureInfo.InvariantCulture);
                    position_y = Double.Parse(childrenNode.Attributes.GetNamedItem("position_y").Value, System.Globalization.CultureInfo.InvariantCulture);
                    // GetNamedItem returns null for a missing attribute, so .Value throws and the
                    // whole key is dropped.
                    enableStatus = childrenNode.Attributes.GetNamedItem("Enable").Value;
                    name = childrenNode.Attributes.GetNamedItem("name").Value;
                    word = childrenNode.Attributes.GetNamedItem("Word").Value;
                    hotkey = childrenNode.Attributes.GetNamedItem("Hotkey_value").Value;
                    //透明外匡
                    XmlNode xd = childrenNode.ChildNodes[0];
                    // Children are picked by position, not by element name: index 0 is the outer
                    // box, and indexes 1 to 3 are the three labels. Reordering children in the XML
                    // swaps their roles.
                    rectWidth = Double.Parse(xd.Attributes.GetNamedItem("width").Value, System.Globalization.CultureInfo.InvariantCulture);
                    rectHeight = Double.Parse(xd.Attributes.GetNamedItem("height").Value, System.Globalization.CultureInfo.InvariantCulture);
                    // Triangle keys skip the colour attributes and get alpha 0 with grey channels
                    // of 137, so their outer box is fully transparent. Their style attribute is
                    // still required.
                    if (name.Contains("OutRect_triangle"))
                    {
                        color_a = 0;
                        color_r = 137;
                        color_g = 137;
                        color_b = 137;
                        _outerRectStyle = xd.Attributes.GetNamedItem("style").Value;
                    }
                    else
                    {
                        // Channels parse as Int32 and are later cast to byte in C#'s default
                        // unchecked context, so out-of-range values wrap: 256 becomes 0 and 300
                        // becomes 44.
                        color_a = Int32.Parse(xd.Attributes.GetNamedItem("color_a").Value, System.Globalization.CultureInfo.InvariantCulture);
                        color_r = Int32.Parse(xd.Attributes.GetNamedItem("color_r").Value, System.Globalization.CultureInfo.InvariantCulture);
                        color_g = Int32.Parse(xd.Attributes.GetNamedItem("color_g").Value, System.Globalization.CultureInfo.InvariantCulture);
                        color_b = Int32.Parse(xd.Attributes.GetNamedItem("color_b").Value, System.Globalization.CultureInfo.InvariantCulture);
                        _outerRectStyle = xd.Attributes.GetNamedItem("style").Value;
                    }

                    //游標顯示區塊
                    clrWidth = 0;
                    // Every key gets a zero-size cursor area with colour channels all 0; no XML
                    // values are read for it.
                    clrHeight = 0;
                    clr_color_a = 0;
                    clr_color_r = 0;
                    clr_color_g = 0;
                    clr_color_b = 0;

                    _innerRectStyle = "";
                    // This child's size, margins and colour feed the first label:
                    // Innerfontwidth/height and Fontcolor. The innerFont2_ values feed label 2 and
                    // innerFont3_ feed label 3.
                    XmlNode xd1 = childrenNode.ChildNodes[1];
                    innerWidth = Double.Parse(xd1.Attributes.GetNamedItem("width").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerHeight = Double.Parse(xd1.Attributes.GetNamedItem("height").Value, System.Globalization.CultureInfo.InvariantCulture);
                    // The margins are measured from the outer box's top and left edges. The
                    // constructor turns them into centre-relative offsets.
                    innerFont_top_margin = Double.Parse(xd1.Attributes.GetNamedItem("top_margin").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_left_margin = Double.Parse(xd1.Attributes.GetNamedItem("left_margin").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_color_a = Int32.Parse(xd1.Attributes.GetNamedItem("color_a").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_color_r = Int32.Parse(xd1.Attributes.GetNamedItem("color_r").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_color_g = Int32.Parse(xd1.Attributes.GetNamedItem("color_g").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_color_b = Int32.Parse(xd1.Attributes.GetNamedItem("color_b").Value, System.Globalization.CultureInfo.InvariantCulture);

                    _innerStyle = xd1.Attributes.GetNamedItem("style").Value;

                    //游標顯示文字區塊
                    XmlNode xd2 = childrenNode.ChildNodes[2];
                    // The label 2 and label 3 nodes need the same width, height, margin, colour
                    // and style attributes as label 1. One missing attribute drops the whole key.
                    innerfontWidth_2 = Double.Parse(xd2.Attributes.GetNamedItem("width").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerfontHeight_2 = Double.Parse(xd2.Attributes.GetNamedItem("height").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_top_margin_2 = Double.Parse(xd2.Attributes.GetNamedItem("top_margin").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_left_margin_2 = Double.Parse(xd2.Attributes.GetNamedItem("left_margin").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont2_color_a = Int32.Parse(xd2.Attributes.GetNamedItem("color_a").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont2_color_r = Int32.Parse(xd2.Attributes.GetNamedItem("color_r").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont2_color_g = Int32.Parse(xd2.Attributes.GetNamedItem("color_g").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont2_color_b = Int32.Parse(xd2.Attributes.GetNamedItem("color_b").Value, System.Globalization.CultureInfo.InvariantCulture);
                    _innerStyle_2 = xd2.Attributes.GetNamedItem("style").Value;

                    XmlNode xd3 = childrenNode.ChildNodes[3];
                    innerfontWidth_3 = Double.Parse(xd3.Attributes.GetNamedItem("width").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerfontHeight_3 = Double.Parse(xd3.Attributes.GetNamedItem("height").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_top_margin_3 = Double.Parse(xd3.Attributes.GetNamedItem("top_margin").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont_left_margin_3 = Double.Parse(xd3.Attributes.GetNamedItem("left_margin").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont3_color_a = Int32.Parse(xd3.Attributes.GetNamedItem("color_a").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont3_color_r = Int32.Parse(xd3.Attributes.GetNamedItem("color_r").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont3_color_g = Int32.Parse(xd3.Attributes.GetNamedItem("color_g").Value, System.Globalization.CultureInfo.InvariantCulture);
                    innerFont3_color_b = Int32.Parse(xd3.Attributes.GetNamedItem("color_b").Value, System.Globalization.CultureInfo.InvariantCulture);
                    _innerStyle_3 = xd3.Attributes.GetNamedItem("style").Value;

                    // rectWidth and rectHeight go in twice, once as the border size and once as
                    // the outer size. The arguments follow the constructor's positional order, so
                    // any change to that parameter list must be mirrored in this call.
                    rectangles_Raptor.Add(new RectangleViewModel(position_x, position_y, _selectedRectStyle, rectWidth, rectHeight, hotkey,
                                                                 _outerRectStyle, rectWidth, rectHeight, Color.FromArgb((byte)color_a, (byte)color_r, (byte)color_g, (byte)color_b),
                                                                 _innerRectStyle, clrWidth, clrHeight, Color.FromArgb((byte)clr_color_a, (byte)clr_color_r, (byte)clr_color_g, (byte)clr_color_b),
                                                                 _innerStyle, innerWidth, innerHeight, innerFont_top_margin, innerFont_left_margin, Color.FromArgb((byte)innerFont_color_a, (byte)innerFont_color_r, (byte)innerFont_color_g, (byte)innerFont_color_b),
                                                                 enableStatus, name, word,
                                                                 _innerStyle_2, innerfontWidth_2, innerfontHeight_2, innerFont_top_margin_2, innerFont_left_margin_2, Color.FromArgb((byte)innerFont2_color_a, (byte)innerFont2_color_r, (byte)innerFont2_color_g, (byte)innerFont2_color_b),
                                                                 _innerStyle_3, innerfontWidth_3, innerfontHeight_3, innerFont_top_margin_3, innerFont_left_margin_3, Color.FromArgb((byte)innerFont3_color_a, (byte)innerFont3_color_r, (byte)innerFont3_color_g, (byte)innerFont3_color_b)
                                                                 ));
                }
                catch
                {

                }
            }
        }

        //Virtual Keyboard定位
        private void AdjustKeboardPosition(ref double position_x, ref double position_y)
        {
        }

        /// <summary>
        /// Three keyboard layout kinds, numbered 0, 1 and 2 in declaration order.
        /// </summary>
        public enum Keyboard_Type
        {
            kUS,
            kUK,
            KJP
        }
    }
}
