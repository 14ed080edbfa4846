global using AlroVex.SI.Data;
global using AlroVex.SI.DataEngines;
using Common.Resources;
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;

#region Localisable resources

/*
 * This specifies the language used for all hard-coded resources stored inline in XAML and C# code,
 * as opposed to separate neutral and localisable resource files.
 * 
 * List of resource directory keywords: https://msdn.microsoft.com/en-us/library/system.resources.neutraldresourceslanguageattribute(v=vs.110).aspx
 */
[assembly: NeutralResourcesLanguage(AssemblyResources.Locale_English)]

#endregion

// The default looks of the program's own controls stand in Themes/Generic.xaml of this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
