using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
  /// <summary>
  /// Every member is static and relies on InitialiseTempFiles having run. Before that the path
  /// properties throw from Path.Combine on a null folder, and the Allocate and Add methods throw on
  /// the null lists.
  /// </summary>
  internal class TempFilesManager
  {
    #region Constructor

    static TempFilesManager()
    {

    }

    #endregion

    #region Initialisation

    //  Re-initialisation:
    //  1) Simply create files.
    //  2) With NO re-initialisation we may save with File.Create(), which overwrites an existing file.

    public static void InitialiseTempFiles()
    {
      //  Initialise storage.
      _tempFilePath = Path.GetTempPath();
      // Calling this again replaces both lists. Transitory files tracked before that point are
      // then never deleted by CleanupTempFiles.
      _sharedTempFiles = new List<string>();
      _transitoryTempFiles = new List<string>();
      
      //  Create files.
      CreateSharedFiles();
    }

    /// <summary>
    /// Shared files have fixed names in the system temp folder, so every running copy of the
    /// program writes and reads the same files. Deleting them while another copy runs would break
    /// that copy's reports, so they are only untracked, not deleted. Transitory files are always
    /// deleted, because each copy tracks only the names it handed out itself.
    /// </summary>
    public static void CleanupTempFiles(bool isAnotherInstanceRunning)
    {
      //  Cleanup for the shared temp files.
      //  * Delete these files only if we are the only instance, because the
      //    other instances may be using these files!
      if (_sharedTempFiles != null)
      {
        if (!isAnotherInstanceRunning)
        {
          foreach (var filename in _sharedTempFiles)
          {
            // A failed delete (file locked or access denied) is skipped so the remaining files are
            // still attempted. File.Delete does not throw for a file that is already gone.
            try
            {
              System.IO.File.Delete(filename);
            }
            catch (Exception)
            {  /* Catch to prevent unobserved exception. */  }
          }
        }
        // The list is cleared whether or not the files were deleted, so a second call never
        // deletes shared files that another copy has since rewritten.
        _sharedTempFiles.Clear();
      }

      //  Cleanup for the transitory temp files.
      if (_transitoryTempFiles != null)
      {
        foreach (var filename in _transitoryTempFiles)
        {
          try
          {
            System.IO.File.Delete(filename);
          }
          catch (Exception)
          {  /* Catch to prevent unobserved exception. */  }

        }
        _transitoryTempFiles.Clear();
      }
    }

    /// <summary>
    /// Each path is recorded even when its save failed, because SaveResourceToFile swallows errors.
    /// Cleanup then only deletes a file that is not there, which does not throw.
    /// </summary>
    private static void CreateSharedFiles()
    {
      string filePathString;

      //  Save Cascading Style Sheet:
      filePathString = CSSPath;

      // The resource argument is a relative pack URI into this application's resources. The second
      // argument is the fixed temp path that reports link to.
      SaveResourceToFile("Reports/EvmeVik.css", filePathString);

      _sharedTempFiles.Add(filePathString);

      //  Save the MIMEVIA Intersection logo:
      filePathString = EvmeVikLogoPath;
      SaveResourceToFile("images/SILogo.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save the signal icon:
      filePathString = SignalIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_SignalTiming16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save roundabout icon:
      filePathString = RoundaboutIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_Roundabouts16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save sign control icon:
      filePathString = SignControlIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_SignControl16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save legs and lanes icon:
      filePathString = LegsLanesIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_Lanes16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save movements and green times icon:
      filePathString = MovementsGreenIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_Movements16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save flow rates icon:
      filePathString = FlowRatesIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_FlowRates16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save demand analysis icon:
      filePathString = DemandAnalysisIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_DemandAnalysis16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save sensitivity analysis icon:
      filePathString = SensitivityAnalysisIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_SensitivityAnalysis16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save model settings icon:
      filePathString = ModelSettingsIconPath;
      SaveResourceToFile("images/DETAILEDOUTPUT_Other16.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save signalised site icon:
      filePathString = SiteSignalIconPath;
      SaveResourceToFile("images/SiteType_SignalsAtGrade_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save roundabout site icon:
      filePathString = SiteRoundaboutIconPath;
      SaveResourceToFile("images/SiteType_RoundaboutUN_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save Giveway/Yield site icon:
      filePathString = SiteGivewayYieldIconPath;
      SaveResourceToFile("images/SiteType_Giveway_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save Freeway Segment site icon:
      filePathString = SiteFreewaySegmentIconPath;
      SaveResourceToFile("images/SiteFreeway_32.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save Arterial Segment site icon:
      filePathString = SiteArterialSegmentIconPath;
      SaveResourceToFile("images/Arterial Segment_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save two-way stop site icon:
      filePathString = SiteTwoWayStopIconPath;
      SaveResourceToFile("images/SiteType_Stop_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save all-way stop site icon:
      filePathString = SiteAllWayStopIconPath;
      // Two-way and all-way stop sites share one resource image but get separate files, so each
      // property always points at a file of its own.
      SaveResourceToFile("images/SiteType_Stop_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save pedestrian crossing (signalised) site icon:
      filePathString = SitePedestrianCrossingIconPath;
      SaveResourceToFile("images/SITE_Ped Crossing Signalised 19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save pedestrian crossing (unsignalised) site icon:
      filePathString = SitePedestrianCrossingUnsigIconPath;
      SaveResourceToFile("images/SITE_Ped Crossing UnSignalised 19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save single-point interchange site icon:
      filePathString = SiteSinglePointInterchangeIconPath;
      SaveResourceToFile("images/SiteType_SPISignals_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save roundabout with metering signals site icon:
      filePathString = SiteRoundaboutMeteredIconPath;
      SaveResourceToFile("images/SiteType_RouMetering_19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save network icon:
      filePathString = NetworkIconPath;
      SaveResourceToFile("images/NETWORK_Layout 19.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save route icon:
      filePathString = RouteIconPath;
      SaveResourceToFile("images/ROUTE_Layout 19.png", filePathString);
      _sharedTempFiles.Add(filePathString);
      
      //  Save trial watermark:
      filePathString = WatermarkTrialPath;
      SaveResourceToFile("images/Watermark_TrialLicenceOnly.png", filePathString);
      _sharedTempFiles.Add(filePathString);

      //  Save educational watermark:
      filePathString = WatermarkEduPath;
      SaveResourceToFile("images/Watermark_EducationalLicenceOnly.png", filePathString);
      _sharedTempFiles.Add(filePathString);
    }

    /// <summary>
    ///  Create or overwrite a content file from an application resource.
    /// </summary>
    /// <param name="resourceUriString">
    ///  Resource URI string.
    /// </param>
    /// <param name="filePathString">
    ///  File path string.
    /// </param>
    private static void SaveResourceToFile
            (
            string resourceUriString,
            string filePathString
            )
    {
      // Any failure, such as a missing resource or the file being locked by another copy, leaves
      // whatever file already exists in place. The caller is not told.
      try
      {
        //  Create file ...
        using (Stream destinationStream = System.IO.File.Create(filePathString))
        
          //  ... and copy content from resource.
        //  This will overwrite any content that is in the existing file.
        using (Stream sourceStream = Application.GetResourceStream(new Uri(resourceUriString, UriKind.Relative)).Stream)
          
        {
          byte[] buffer = new byte[4096]; //  Data is copied in 4096 byte chunks
          int byteCount;

          // Read returns 0 only at the end of the resource. A short read is still copied exactly,
          // because only byteCount bytes are written.
          while ((byteCount = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            destinationStream.Write(buffer, 0, byteCount);
        }
      }

      //  Don't do anything if the attempt to save fails.
      catch (Exception)
      { }     
    }

    #endregion

    #region Temp file paths

    /// <summary>Temporary storage for static file content.</summary>
    private static List<string> _sharedTempFiles;

    /// <summary>Temporary storage for dynamically-generated file content.</summary>
    private static List<string> _transitoryTempFiles;

    /// <summary>The path string for the MIMEVIA Intersection temp files.</summary>
    private static string _tempFilePath;

    /// <summary>The path string of the MIMEVIA Intersection temp directory.</summary>
    public static string TransitoryTempPath
    {
      // This is the system temp folder itself, not a program-specific subfolder. Random names are
      // what keep transitory files from clashing with other files there.
      get { return _tempFilePath; }
    }

    public static string EvmeVikLogoPath
    {
      get { return Path.Combine(_tempFilePath, "SI100Logo.png"); }
    }

    public static string CSSPath
    {
      get { return Path.Combine(_tempFilePath, "SI100HtmlStyleSheet.css"); }
    }

    public static string SignalIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100SignalIcon.png"); }
    }

    public static string RoundaboutIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100RoundaboutIcon.png"); }
    }

    public static string SignControlIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100SignControlIcon.png"); }
    }

    public static string LegsLanesIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100LegsLanesIcon.png"); }
    }

    public static string MovementsGreenIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100MovementsGreenIcon.png"); }
    }

    public static string FlowRatesIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100FlowRatesIcon.png"); }
    }

    public static string DemandAnalysisIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100DemandAnalysisIcon.png"); }
    }

    public static string SensitivityAnalysisIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100SensitivityAnalysisIcon.png"); }
    }

    public static string ModelSettingsIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100ModelSettingsIcon.png"); }
    }

    public static string SiteSignalIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100SignalisedIcon.png"); }
    }

    public static string SiteRoundaboutIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100RoundaboutSiteIcon.png"); }
    }

    public static string SiteGivewayYieldIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100GivewayYieldIcon.png"); }
    }

    public static string SiteFreewaySegmentIconPath
    {
      // The name prefix differs from the other files. Only the name matters, and it must stay the
      // same in every running copy so they share one file.
      get { return Path.Combine(_tempFilePath, "SI91FreewaySegmentIcon.png"); }
    }

    public static string SiteArterialSegmentIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI91ArterialSegmentIcon.png"); }
    }

    public static string SiteTwoWayStopIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100TwoWayStopIcon.png"); }
    }

    public static string SiteAllWayStopIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100AllWayStopIcon.png"); }
    }

    public static string SitePedestrianCrossingIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100PedestrianCrossingIcon.png"); }
    }

    public static string SitePedestrianCrossingUnsigIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100PedestrianCrossingUnsigIcon.png"); }
    }

    public static string SiteSinglePointInterchangeIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100SinglePointInterchangeIcon.png"); }
    }

    public static string SiteRoundaboutMeteredIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100RoundaboutMeteredIcon.png"); }
    }    

    public static string NetworkIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100NetworkIcon.png"); }
    }

    public static string RouteIconPath
    {
      get { return Path.Combine(_tempFilePath, "SI100RouteIcon.png"); }
    }

    public static string WatermarkTrialPath
    {
      get { return Path.Combine(_tempFilePath, "SI100WatermarkTrialLicenceOnly.png"); }
    }

    public static string WatermarkEduPath
    {
      get { return Path.Combine(_tempFilePath, "SI100WatermarkEducationalLicenceOnly.png"); }
    }

    #endregion

    #region File management

    public static string AllocateTransitoryTempFile()
    {
      //  Allocate a random temp file path.
      string filePathString = Path.Combine(TransitoryTempPath, Path.GetRandomFileName());
      // The path is tracked before any file exists, so cleanup may try to delete a file that was
      // never written. That is harmless.
      _transitoryTempFiles.Add(filePathString);
      return filePathString;
    }

    public static void DeleteTransitoryTempFile(string filename)
    {
      try
      {
        //  Do not attempt to delete file if allocated in another instance, because
        //  another MIMEVIA instance may be using it.
        if (_transitoryTempFiles.Contains(filename))
        {
          System.IO.File.Delete(filename);
          // Removal runs only after a successful delete. A file that could not be deleted stays
          // tracked and is tried again in CleanupTempFiles.
          _transitoryTempFiles.Remove(filename);
        }
      }
      catch (Exception) { }
    }

    public static string AllocateTransitoryTempHtmlFile()
    {
      return AllocateTransitoryTempFile("htm");
    }

    /// <summary>
    /// The extension is appended to the random name, which already has its own. For example,
    /// "abcdefgh.xyz" with "htm" gives "abcdefgh.xyz.htm". Pass the extension without a leading
    /// dot, or the name gets two dots.
    /// </summary>
    public static string AllocateTransitoryTempFile(string extension)
    {
      //  Allocate a random temp file path with the given extension.
      string filePathString = Path.Combine(TransitoryTempPath, string.Format("{0}.{1}", Path.GetRandomFileName(), extension));
      _transitoryTempFiles.Add(filePathString);
      return filePathString;
    }

    /// <summary>
    /// The name is combined with the temp folder. A rooted path is returned unchanged by
    /// Path.Combine and is tracked as given. Registering the same name twice keeps one entry, so
    /// cleanup deletes it once.
    /// </summary>
    public static string AddTransitoryTempFile(string filename)
    {
      string filePathString = Path.Combine(TransitoryTempPath, filename);
      if (!_transitoryTempFiles.Contains(filePathString))
      {
        _transitoryTempFiles.Add(filePathString);
      }
      // This returns the same combined path that was tracked. Callers should use this value so
      // that DeleteTransitoryTempFile finds it in the list.
      return Path.Combine(TransitoryTempPath, filename);
    }

    #endregion
  }
}
