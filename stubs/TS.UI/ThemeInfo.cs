// Stand-in for the outside UI library TS.UI: tells WPF that the default control styles live in
// this assembly's Themes/Generic.xaml.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
