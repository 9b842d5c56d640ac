/*
 * Turns command-line arguments into a Windows toast notification. The ToastLaunchArgumentParser
 * constructor reads keyword/value pairs into fields. Text starting with MUI_ is looked up in a
 * XAML resource dictionary chosen from the UI culture or a registry override. The constructor then
 * fills defaults and, when no layout number was given, picks one from the buttons and icon
 * present. LaunchToast must be called afterwards; it passes the fields to one of the static
 * ToastTemplate builders, which build ToastContent with the Notifications toolkit, load it into an
 * XmlDocument and show it as a ToastNotification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Registry = Microsoft.Win32.Registry;
using TsDotNetLib;
using Microsoft.Toolkit.Uwp.Notifications;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.QueryStringDotNET;
using System.Windows;

namespace VALNEVIKToastCreatorCS
{
    /// <summary>
    /// Holds the parsed toast settings as public fields, one instance per command line. Exceptions
    /// raised while parsing are logged and not rethrown, so a caller still gets an instance and
    /// LaunchToast works from whatever fields were set.
    /// </summary>
    public class ToastLaunchArgumentParser
    {
        /// <summary>
        /// For title, msg and the button labels the plain fields hold the display text after MUI
        /// lookup; the other string fields hold the argument as given, except for the defaults
        /// applied after the argument loop.
        /// </summary>
        public string appID;
        public string runProgram;
        public string title;
        public string msg;
        public string iPath;
        public string submitAction;
        public string submitBtn;
        public string closeBtn;
        public string colorProfileStr;
        public string launchAction;
        public string blockBtn;
        public string blockAction;
        /// <summary>
        /// Raw argument behind each localisable field. ReplaceStaticStringInMUI reads these to
        /// learn which resource key produced the text.
        /// </summary>
        public string titleMUI;
        public string msgMUI;
        public string submitBtnMUI;
        public string closeBtnMUI;
        public string colorProfileStrMUI;
        public string blockBtnMUI;

        /// <summary>
        /// Starts as NotDetermined (0), the enum default, so the constructor picks a layout itself
        /// unless a templateID argument set a non-zero value.
        /// </summary>
        public ToastTemplate.ToastTemplateID templateID;
        /// <summary>
        /// Set only by the standalone -toast flag; LaunchToast shows nothing while it is false.
        /// </summary>
        public bool enableToast;
        /// <summary>
        /// Each templateID argument overwrites this, so with repeated templateID arguments the last
        /// one decides whether LaunchToast proceeds.
        /// </summary>
        public bool templateParseResult = true;
        /// <summary>
        /// Filled by LoadResourceDictionary before any argument is read. It is null if the loaded
        /// component is not a ResourceDictionary, and CheckIsMUIString then returns keys unchanged.
        /// </summary>
        ResourceDictionary langRd;

        /// <summary>
        /// Reads the arguments as a flat list in which each keyword is followed by its value,
        /// except -toast, which stands alone. Unknown words are skipped one at a time. Example:
        /// -toast title MUI_X msg Hello sets enableToast, titleMUI = MUI_X, title = the resource
        /// text for MUI_X, msg = Hello. Later keywords overwrite earlier ones.
        /// </summary>
        public ToastLaunchArgumentParser(string[] args)
        {
            

            try
            {
                // Must run before the loop, because the CheckIsMUIString calls inside it read
                // langRd.
                LoadResourceDictionary();
                // Each value keyword skips past its value with args[++i]. If a keyword is the last
                // argument, that index is out of range. The exception jumps to the catch, so the
                // defaults and the layout choice below are never applied.
                for (int i = 0; i < args.Length; i++)
                {
                    // Keywords are compared exactly and case-sensitively, so -Toast or Title count
                    // as unknown words and are skipped.
                    if (args[i] == "-toast")
                    {
                        enableToast = true;
                        continue;
                    }
                    if (args[i] == "appid")
                    {
                        appID = args[++i];
                        continue;
                    }
                    if (args[i] == "run")
                    {
                        runProgram = args[++i];
                        continue;
                    }
                    if (args[i] == "title")
                    {
                        // The raw value is kept in titleMUI and the display text is resolved from
                        // it. msg, submitBtn, closeBtn, colorProfileStr and blockBtn follow the
                        // same pattern.
                        titleMUI = args[++i];
                        title = CheckIsMUIString(titleMUI);
                        continue;
                    }
                    if (args[i] == "msg")
                    {
                        msgMUI = args[++i];
                        msg = CheckIsMUIString(msgMUI);
                        continue;
                    }
                    if (args[i] == "iPath")
                    {
                        iPath = args[++i];
                        continue;
                    }
                    if (args[i] == "templateID")
                    {
                        int tmpID;
                        // Any integer parses, including numbers outside the enum; LaunchToast's
                        // switch sends those to its default case and shows nothing. A value of 0
                        // is NotDetermined, so the automatic choice below still runs. When parsing
                        // fails, templateID is left as it was and LaunchToast returns early.
                        templateParseResult = Int32.TryParse(args[++i], out tmpID);
                        if(templateParseResult)
                            templateID = (ToastTemplate.ToastTemplateID)tmpID;
                        continue;
                    }
                    if (args[i] == "submitAction")
                    {
                        // submitAction and launchAction become the action value in the Submit
                        // button's arguments and the toast's launch arguments.
                        submitAction = args[++i];
                        continue;
                    }
                    if (args[i] == "launchAction")
                    {
                        launchAction = args[++i];
                        continue;
                    }
                    if (args[i] == "submitBtn")
                    {
                        submitBtnMUI = args[++i];
                        submitBtn = CheckIsMUIString(submitBtnMUI);
                        continue;
                    }
                    if (args[i] == "closeBtn")
                    {
                        closeBtnMUI = args[++i];
                        closeBtn = CheckIsMUIString(closeBtnMUI);
                        continue;
                    }
                    if (args[i] == "colorProfileStr")
                    {
                        colorProfileStrMUI = args[++i];
                        // colorProfileStr is not shown on its own; it is substituted into the
                        // message after the loop.
                        colorProfileStr = CheckIsMUIString(colorProfileStrMUI);
                        continue;
                    }
                    if (args[i] == "blockBtn")
                    {
                        blockBtnMUI = args[++i];
                        blockBtn = CheckIsMUIString(blockBtnMUI);
                        continue;
                    }
                    if (args[i] == "blockAction")
                    {
                        blockAction = args[++i];
                        continue;
                    }
                }

                // An absent appid and the literal word default both select the built-in
                // application ID.
                if(appID == null || appID == "default")
                    appID = "AlririoIncorporated.ConceptDPalette_48frkmn4z8aw4!CentenialConvert";

                // An absent iPath stays null and later selects a layout without a logo; only the
                // word default selects the built-in icon path.
                if(iPath == "default")
                    iPath = @"C:\Program Files\Alririo\ConceptD Palette Service\images\icons\appicon_toast.png";

                // Runs only when no non-zero templateID was given. Any button layout needs both
                // submitBtn and closeBtn, iPath adds the logo, and blockBtn together with
                // blockAction adds the third button. Example: submitBtn, closeBtn and iPath
                // without blockAction give LogoTwoButtonsToast (4). LogoTwoImageButtonsToast is
                // never picked here; it needs an explicit templateID of 5.
                if (templateID == ToastTemplate.ToastTemplateID.NotDetermined)
                {
                    // If only one of the two button labels is given, a no-button layout is chosen.
                    if (submitBtn != null && closeBtn != null)
                    {
                        if (iPath != null)
                        {
                            // The Block button needs both its label and its action; with only one
                            // of them the three-button layout is not chosen.
                            if (blockBtn != null && blockAction != null)
                                templateID = ToastTemplate.ToastTemplateID.LogoThreeImageButtonsToast;
                            else
                                templateID = ToastTemplate.ToastTemplateID.LogoTwoButtonsToast;
                        }
                        else
                            templateID = ToastTemplate.ToastTemplateID.TwoButtonsToast;
                    }
                    else
                    {
                        if (iPath != null)
                            templateID = ToastTemplate.ToastTemplateID.LogoNoButtonToast;
                        else
                            templateID = ToastTemplate.ToastTemplateID.NoButtonToast;
                    }
                }


                // Clicks on the toast body report launchApp unless a launchAction argument was
                // given.
                if(launchAction == null)
                    launchAction = "launchApp";

                // submitAction defaults to launchApp only when a submit label exists. With an
                // explicit templateID and no submitBtn it stays null and is passed on as null.
                if(submitAction == null)
                    if(submitBtn != null)
                        submitAction = "launchApp";

                // This runs after the loop so that msg and colorProfileStr are both resolved
                // whatever the argument order. The replacement applies only when the raw argument
                // equals the named key, so literal text with % is left alone. For the message, a
                // resource text such as "Sync % now" with colorProfileStr sRGB becomes "Sync sRGB
                // now". If colorProfileStr is null, String.Replace removes each % instead.
                ReplaceStaticStringInMUI("MUI_New_Monitor_Detect", titleMUI, ref title, "%", "ConceptD");
                ReplaceStaticStringInMUI("MUI_Sync_Color_Profile_Mention", msgMUI, ref msg, "%", colorProfileStr);
            }
            catch (Exception ex) 
            {
                // Parsing stops at the first exception, and the fields assigned up to that point
                // are kept.
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"create toast ex: {ex.ToString()}");
            }
        }

        /// <summary>
        /// Chooses the language dictionary in three steps. It first loads the parent of the current
        /// UI culture, so de-DE loads Lang/de.xaml, and falls back to English if that resource
        /// cannot be loaded. A Lang value under the read-only HKLM key then replaces whichever was
        /// loaded.
        /// </summary>
        void LoadResourceDictionary()
        {
            try
            {
                // If the parent culture has no matching xaml, English is loaded instead and the
                // registry override below is still read.
                try
                {
                    langRd = App.LoadComponent(new Uri($@"/VALNEVIKToastCreatorCS;component/Lang/" + CultureInfo.CurrentUICulture.Parent.Name + ".xaml", UriKind.Relative)) as ResourceDictionary; // system default language
                }
                catch
                {
                    langRd = App.LoadComponent(new Uri($@"/VALNEVIKToastCreatorCS;component/Lang/en.xaml", UriKind.Relative)) as ResourceDictionary;
                }

                using RegistryKey myKey = Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\OEM\ConceptD Palette", false);
                // A missing key or a missing Lang value keeps the dictionary chosen from the
                // culture.
                if (myKey != null)
                {
                    object objKeyValue = myKey.GetValue("Lang");
                    if (objKeyValue != null)
                    {
                        string lang = objKeyValue.ToString(); // forced language
                        // The registry value is used as the file name without checks, so Lang = fr
                        // loads Lang/fr.xaml. If that resource cannot be loaded, the outer catch
                        // loads English and discards the culture-based choice.
                        string comboPath = "/VALNEVIKToastCreatorCS;component/Lang/" + lang + ".xaml";
                        langRd = App.LoadComponent(new Uri(comboPath, UriKind.Relative)) as ResourceDictionary;
                    }
                    myKey.Close();
                }
            }
            catch
            {
                // Also reached when opening or reading the registry key fails, so a registry error
                // also results in English.
                langRd = App.LoadComponent(new Uri($@"/VALNEVIKToastCreatorCS;component/Lang/en.xaml", UriKind.Relative)) as ResourceDictionary;
            }
        }

        /// <summary>
        /// Returns the localised text for input that starts with MUI_, compared case-sensitively
        /// under the invariant culture. The input itself comes back when the dictionary has no
        /// entry (the indexer yields null), when langRd is null, or when anything throws. Example:
        /// MUI_Foo with no entry returns MUI_Foo, and Hello is returned untouched. A null input
        /// throws inside StartsWith and is returned as null.
        /// </summary>
        string CheckIsMUIString(string inputStr)
        {
            try
            {
                if (inputStr.StartsWith("MUI_", StringComparison.InvariantCulture))
                {
                    object tmpStr = langRd[inputStr];
                    if (tmpStr != null)
                        return tmpStr.ToString();
                }
                return inputStr;
            }
            catch 
            {
                return inputStr;
            }
        }

        /// <summary>
        /// Rewrites wording only when the raw argument id equals checkID. Command-line text that is
        /// not that resource key is left alone. wording is passed by ref so the caller's field
        /// itself is changed.
        /// </summary>
        void ReplaceStaticStringInMUI(string checkID, string id, ref string wording, string oldValue, string newValue)
        {
            if (id == checkID)
                wording = wording.Replace(oldValue, newValue);
        }

        public void LaunchToast()
        {
            // Both flags must be set for anything to show. templateParseResult is false only when
            // a "templateID" argument was given and did not parse as an integer; without one, the
            // layout picked automatically in the constructor is shown.
            if (enableToast == false || templateParseResult == false)
                return;

            // Each case passes the parsed fields to the matching ToastTemplate builder; any other
            // value, including NotDetermined, shows nothing.
            switch (templateID)
            {
                case ToastTemplate.ToastTemplateID.NoButtonToast:
                    LaunchNoButtonToast();
                    break;
                case ToastTemplate.ToastTemplateID.LogoNoButtonToast:
                    LaunchLogoNoButtonToast();
                    break;
                case ToastTemplate.ToastTemplateID.TwoButtonsToast:
                    LaunchTwoButtonsToast();
                    break;
                case ToastTemplate.ToastTemplateID.LogoTwoButtonsToast:
                    LaunchLogoTwoButtonsToast();
                    break;
                case ToastTemplate.ToastTemplateID.LogoTwoImageButtonsToast:
                    LaunchLogoTwoImageButtonsToast();
                    break;
                case ToastTemplate.ToastTemplateID.LogoThreeImageButtonsToast:
                    LaunchLogoThreeImageButtonsToast();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each Launch method packs the fields into string dictionaries that the builders read by
        /// fixed keys (title, content, Submit, Close, Block, Logo). If building or showing fails,
        /// the method logs the error and does not rethrow it.
        /// </summary>
        void LaunchNoButtonToast()
        {
            try
            {
                // Content Format: Title and Text
                Dictionary<string, string> content = new Dictionary<string, string>
                {
                    { "title", this.title },
                    { "content", this.msg }
                };

                // launchAction is passed explicitly, so the builder's launchApp default parameter
                // is not used even when the field is null.
                ToastTemplate.NoButton(content, launchAction);
            }
            catch (Exception ex)
            {
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"launch toast ex: {ex.ToString()}");
            }
        }

        void LaunchLogoNoButtonToast()
        {
            try
            {
                // Content Format: Title and Text
                Dictionary<string, string> content = new Dictionary<string, string>()
                {
                    { "title", this.title },
                    { "content", this.msg }
                };

                // Logo Format: Image Path
                Dictionary<string, string> icon = new Dictionary<string, string>()
                {
                    {"Logo", this.iPath }
                };

                // iPath is used as the logo source exactly as given; it is either the argument or
                // the built-in path chosen for default.
                ToastTemplate.LogoNoButton(content, icon, launchAction);
            }
            catch (Exception ex)
            {
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"launch toast ex: {ex.ToString()}");
            }
        }

        void LaunchTwoButtonsToast()
        {
            try
            {
                // Content Format: Title and Text
                Dictionary<string, string> content = new Dictionary<string, string>()
                {
                    { "title", this.title },
                    { "content", this.msg }
                };

                // Button Format: Action Custom
                Dictionary<string, string> button = new Dictionary<string, string>()
            {
                {"Submit", this.submitBtn },
                {"Close", this.closeBtn }
            };

                // The Close label goes to a dismiss button, so only submitAction and launchAction
                // are carried as arguments.
                ToastTemplate.TwoButtons(content, button, submitAction, launchAction);
            }
            catch (Exception ex)
            {
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"launch toast ex: {ex.ToString()}");
            }
        }

        void LaunchLogoTwoButtonsToast()
        {
            try
            {
                // Content Format: Title and Text
                Dictionary<string, string> content = new Dictionary<string, string>()
                {
                    { "title", this.title },
                    { "content", this.msg }
                };

                // Button Format: Action Custom
                Dictionary<string, string> button = new Dictionary<string, string>()
            {
                {"Submit", this.submitBtn },
                {"Close", this.closeBtn }
            };

                // Logo Format: Image Path
                Dictionary<string, string> icon = new Dictionary<string, string>()
                {
                    {"Logo", this.iPath }
                };

                // submitAction and launchAction go into separate query strings, one for the Submit
                // button and one for body clicks.
                ToastTemplate.LogoAndTwoButtons(content, button, icon, submitAction, launchAction);
            }
            catch (Exception ex)
            {
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"launch toast ex: {ex.ToString()}");
            }
        }

        void LaunchLogoTwoImageButtonsToast()
        {
            try
            {
                // Content Format: Title and Text
                Dictionary<string, string> content = new Dictionary<string, string>()
                {
                    { "title", this.title },
                    { "content", this.msg }
                };

                // Button Format: Action Custom
                Dictionary<string, string> button = new Dictionary<string, string>()
            {
                {"Submit", this.submitBtn },
                {"Close", this.closeBtn }
            };

                // Logo Format: Image Path
                Dictionary<string, string> icon = new Dictionary<string, string>()
                {
                    {"Logo", this.iPath }
                };

                ToastTemplate.LogoAndTwoImageButtons(content, button, icon, submitAction, blockAction, launchAction);
            }
            catch (Exception ex)
            {
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"launch toast ex: {ex.ToString()}");
            }
        }

        void LaunchLogoThreeImageButtonsToast()
        {
            try
            {
                // Content Format: Title and Text
                Dictionary<string, string> content = new Dictionary<string, string>()
                {
                    { "title", this.title },
                    { "content", this.msg }
                };

                // Button Format: Action Custom
                Dictionary<string, string> button = new Dictionary<string, string>()
            {
                {"Submit", this.submitBtn },
                {"Close", this.closeBtn },
                {"Block", this.blockBtn }
            };

                // Logo Format: Image Path
                Dictionary<string, string> icon = new Dictionary<string, string>()
                {
                    {"Logo", this.iPath }
                };

                // Chosen automatically only when blockBtn and blockAction are both set; with an
                // explicit templateID of 6 a missing blockBtn puts a null label in the dictionary.
                ToastTemplate.LogoAndThreeImageButtons(content, button, icon, submitAction, blockAction, launchAction);
            }
            catch (Exception ex)
            {
                Log.LogWrite(App._log, LogType.ERROR, MethodBase.GetCurrentMethod().Name, $"launch toast ex: {ex.ToString()}");
            }
        }
    }

    /// <summary>
    /// Each builder writes the number of its own layout in ToastTemplateID into the launch and
    /// button arguments as "Template_Id". The receiver can then tell which layout produced a click.
    /// </summary>
    public class ToastTemplate
    {
        /// <summary>
        /// The numbers travel on the command line as templateID and back to the app as Template_Id,
        /// so renumbering changes both.
        /// </summary>
        public enum ToastTemplateID
        {
            NotDetermined = 0,
            NoButtonToast = 1,
            LogoNoButtonToast = 2,
            TwoButtonsToast = 3,
            LogoTwoButtonsToast = 4,
            LogoTwoImageButtonsToast = 5,
            LogoThreeImageButtonsToast = 6
        }

        /// <summary>
        /// Builds the simplest layout: a title line and a body line. Text must contain the title
        /// and content keys, or the indexer throws KeyNotFoundException before anything is shown.
        /// </summary>
        public static void NoButton(IDictionary<string, string> Text, string launchAction = "launchApp")
        {
            int template_Id = (int)ToastTemplateID.NoButtonToast;

            // Launch becomes a query string such as action=launchApp&Template_Id=1, which the app
            // receives when the toast body is clicked.
            var content = new ToastContent()
            {
                Launch = new QueryString
                {
                    { "action", launchAction },
                    { "Template_Id", template_Id.ToString() }
                }.ToString(),

                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                        {
                            new AdaptiveText()
                            {
                                Text = Text["title"]
                            },
                            new AdaptiveText()
                            {
                                Text = Text["content"]
                            },
                        }
                    }
                }
            };

            // Create the toast notification
            var doc = new XmlDocument();
            // The toolkit's XML text is reloaded into a WinRT XmlDocument because the
            // ToastNotification constructor takes that type; every builder ends with the same
            // three steps.
            doc.LoadXml(content.GetContent());
            var toast = new Windows.UI.Notifications.ToastNotification(doc);
            // And send the notification
            DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Same as NoButton, with AppLogoOverride taken from Image["Logo"]; Template_Id is 2. Image
        /// must contain the Logo key.
        /// </summary>
        public static void LogoNoButton(IDictionary<string, string> Text, IDictionary<string, string> Image, string launchAction = "launchApp")
        {
            int template_Id = (int)ToastTemplateID.LogoNoButtonToast;

            var content = new ToastContent()
            {
                Launch = new QueryString
                {
                    { "action", launchAction },
                    { "Template_Id", template_Id.ToString() }
                }.ToString(),

                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                        {
                            new AdaptiveText()
                            {
                                Text = Text["title"]
                            },
                            new AdaptiveText()
                            {
                                Text = Text["content"]
                            },
                        },

                        AppLogoOverride = new ToastGenericAppLogo()
                        {
                            Source = Image["Logo"]
                        }
                    }
                }
            };

            // Create the toast notification
            var doc = new XmlDocument();
            doc.LoadXml(content.GetContent());
            var toast = new Windows.UI.Notifications.ToastNotification(doc);
            // And send the notification
            DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Adds a Submit button whose arguments use the launch format with submitAction, for
        /// example action=launchApp&amp;Template_Id=3 under the defaults. The second button is a
        /// system dismiss button labelled from Button["Close"] and carries no arguments.
        /// </summary>
        public static void TwoButtons(IDictionary<string, string> Text, IDictionary<string, string> Button, string submitAction, string launchAction = "launchApp")
        {
            int template_Id = (int)ToastTemplateID.TwoButtonsToast;

            var content = new ToastContent()
            {
                Launch = new QueryString
                {
                    { "action", launchAction },
                    { "Template_Id", template_Id.ToString() }
                }.ToString(),

                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                        {
                            new AdaptiveText()
                            {
                                Text = Text["title"]
                            },
                            new AdaptiveText()
                            {
                                Text = Text["content"]
                            },
                        },
                    }
                },

                Actions = new ToastActionsCustom()
                {
                    Buttons =
                    {
                        new ToastButton(Button["Submit"], new QueryString()
                        {
                            { "action", submitAction },
                            { "Template_Id", template_Id.ToString() }
                        }.ToString()),
                        new ToastButtonDismiss(Button["Close"])
                    }
                }
            };

            // Create the toast notification
            var doc = new XmlDocument();
            doc.LoadXml(content.GetContent());
            var toast = new Windows.UI.Notifications.ToastNotification(doc);
            // And send the notification
            DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Combines LogoNoButton's logo with TwoButtons' button pair; Template_Id is 4 in both the
        /// launch and the Submit arguments.
        /// </summary>
        public static void LogoAndTwoButtons(IDictionary<string, string> Text, IDictionary<string, string> Button, IDictionary<string, string> Image, string submitAction, string launchAction = "launchApp")
        {
            int template_Id = (int)ToastTemplateID.LogoTwoButtonsToast;

            var content = new ToastContent()
            {
                Launch = new QueryString
                {
                    { "action", launchAction },
                    { "Template_Id", template_Id.ToString() }
                }.ToString(),

                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                        {
                            new AdaptiveText()
                            {
                                Text = Text["title"]
                            },
                            new AdaptiveText()
                            {
                                Text = Text["content"]
                            },
                        },

                        AppLogoOverride = new ToastGenericAppLogo()
                        {
                            Source = Image["Logo"]
                        }
                    }
                },

                Actions = new ToastActionsCustom()
                {
                    Buttons =
                    {
                        new ToastButton(Button["Submit"], new QueryString()
                        {
                            { "action", submitAction },
                            { "Template_Id", template_Id.ToString() }
                        }.ToString()),
                        new ToastButtonDismiss(Button["Close"])
                    }
                }
            };

            // Create the toast notification
            var doc = new XmlDocument();
            doc.LoadXml(content.GetContent());
            var toast = new Windows.UI.Notifications.ToastNotification(doc);
            // And send the notification
            DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Same buttons as LogoAndTwoButtons, each with an icon read from a fixed absolute file
        /// path; Template_Id is 5.
        /// </summary>
        public static void LogoAndTwoImageButtons(IDictionary<string, string> Text, IDictionary<string, string> Button, IDictionary<string, string> Image, string submitAction, string blockAction, string launchAction = "launchApp")
        {
            int template_Id = (int)ToastTemplateID.LogoTwoImageButtonsToast;

            var content = new ToastContent()
            {
                Launch = new QueryString
                {
                    { "action", launchAction },
                    { "Template_Id", template_Id.ToString() }
                }.ToString(),

                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                        {
                            new AdaptiveText()
                            {
                                Text = Text["title"]
                            },
                            new AdaptiveText()
                            {
                                Text = Text["content"]
                            },
                        },

                        AppLogoOverride = new ToastGenericAppLogo()
                        {
                            Source = Image["Logo"]
                        }
                    }
                },

                Actions = new ToastActionsCustom()
                {
                    Buttons =
                    {
                        new ToastButton(Button["Submit"], new QueryString()
                        {
                            { "action", submitAction },
                            { "Template_Id", template_Id.ToString() }
                        }.ToString()){ ImageUri = @"C:\Program Files\Alririo\ConceptD Palette Service\images\icons\check_white.png" },
                        new ToastButtonDismiss(Button["Close"]){ ImageUri = @"C:\Program Files\Alririo\ConceptD Palette Service\images\icons\cancel_white.png" }
                    }
                }
            };

            // Create the toast notification
            var doc = new XmlDocument();
            doc.LoadXml(content.GetContent());
            var toast = new Windows.UI.Notifications.ToastNotification(doc);
            // And send the notification
            DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }

        /// <summary>
        /// Adds a Block button whose arguments carry blockAction. Submit and Block clicks both
        /// report Template_Id 6, so the receiver tells them apart only by the action value. Button
        /// must contain the Submit, Close and Block keys.
        /// </summary>
        public static void LogoAndThreeImageButtons(IDictionary<string, string> Text,
            IDictionary<string, string> Button,
            IDictionary<string, string> Image,
            string submitAction,
            string blockAction,
            string launchAction = "launchApp")
        {
            int template_Id = (int)ToastTemplateID.LogoThreeImageButtonsToast;

            var content = new ToastContent()
            {
                Launch = new QueryString
                {
                    { "action", launchAction },
                    { "Template_Id", template_Id.ToString() }
                }.ToString(),

                Visual = new ToastVisual()
                {
                    BindingGeneric = new ToastBindingGeneric()
                    {
                        Children =
                        {
                            new AdaptiveText()
                            {
                                Text = Text["title"]
                            },
                            new AdaptiveText()
                            {
                                Text = Text["content"]
                            },
                        },

                        AppLogoOverride = new ToastGenericAppLogo()
                        {
                            Source = Image["Logo"]
                        }
                    }
                },

                Actions = new ToastActionsCustom()
                {
                    Buttons =
                    {
                        new ToastButton(Button["Submit"], new QueryString()
                        {
                            { "action", submitAction },
                            { "Template_Id", template_Id.ToString() }
                        }.ToString()){ ImageUri = @"C:\Program Files\Alririo\ConceptD Palette Service\images\icons\check_white.png" },
                        new ToastButtonDismiss(Button["Close"]){ ImageUri = @"C:\Program Files\Alririo\ConceptD Palette Service\images\icons\cancel_white.png" },
                        new ToastButton(Button["Block"], new QueryString()
                        {
                            { "action", blockAction },
                            { "Template_Id", template_Id.ToString() }
                        }.ToString()){ ImageUri = @"C:\Program Files\Alririo\ConceptD Palette Service\images\icons\block_white.png" }
                    }
                }
            };

            // Create the toast notification
            var doc = new XmlDocument();
            doc.LoadXml(content.GetContent());
            var toast = new Windows.UI.Notifications.ToastNotification(doc);
            // And send the notification
            DesktopNotificationManagerCompat.CreateToastNotifier().Show(toast);
        }
    }
}
