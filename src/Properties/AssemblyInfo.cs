using System.Windows;

// Generic.xaml (Themes/) holds the default style of EvWindow.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
