/*
 * Builds a new in-memory settings model from a series of CSV streams obtained through
 * GetEmbeddedCsvFileStream, and replaces whatever _context held before. Each file is read the same
 * way: a StreamReader wraps the stream, the header line is consumed, and each data row is copied
 * onto a new option object by CopyToMIMEVIAData. Files that hold one settings object use only
 * their first data row. List-style files loop until ReadRecordLine returns null. Child rows look
 * up their parents in _context, so the group and report-setting files are loaded before the files
 * that point to them.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using System.IO;
using System.Linq;
using System.Windows;
using AlroVex.Tools;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
	    /// <summary>
	    /// Runs every import in a fixed order and writes its results only into _context. It returns
	    /// nothing and catches no exceptions. Because _context is replaced first, a failure partway
	    /// through leaves _context holding the partly filled new model, not the previous one.
	    /// </summary>
	    private static void ImportDefaultsFromCsvFiles()
	    {
		    // The model is replaced, not merged, so any settings loaded earlier are dropped. The
		    // Add calls below rely on the list properties already being non-null on a newly
		    // constructed UserSettingModel.
		    _context = new UserSettingModel();
		    // The general option object comes from the separate ImportOptionDefaultsFromCsvFile
		    // method, not from the inline read pattern used for every other file here.
		    _context.Option = ImportOptionDefaultsFromCsvFile();
		    // The using block disposes the StreamReader, and with it the stream passed to it, as
		    // soon as this block ends, so each CSV is open only while its own block runs.
		    using (StreamReader streamReader = new StreamReader(GetEmbeddedCsvFileStream("Options_SignalTimingOutput.csv")))
		    {
			    CsvReader csvReader = new CsvReader(streamReader);
			    // The header row is consumed first, so the following ReadRecordLine call returns
			    // the first data row rather than the column names.
			    csvReader.ReadHeaderLine();
			    // Only one data row is read for this single-object setting. Any further rows in
			    // the file are never read.
			    CsvRecord csvRecord = csvReader.ReadRecordLine();
			    Options_SignalTimingOutput options_SignalTimingOutput = new Options_SignalTimingOutput();
			    // The record's values are copied onto a freshly created object, so no values carry
			    // over from earlier imports or other rows.
			    csvRecord.CopyToMIMEVIAData(options_SignalTimingOutput);
			    _context.Options_SignalTimingOutput = options_SignalTimingOutput;
		    }
		    using (StreamReader streamReader2 = new StreamReader(GetEmbeddedCsvFileStream("Options_Interface.csv")))
		    {
			    CsvReader csvReader2 = new CsvReader(streamReader2);
			    csvReader2.ReadHeaderLine();
			    CsvRecord csvRecord2 = csvReader2.ReadRecordLine();
			    Options_Interface options_Interface = new Options_Interface();
			    csvRecord2.CopyToMIMEVIAData(options_Interface);
			    _context.Options_Interface = options_Interface;
		    }
		    using (StreamReader streamReader3 = new StreamReader(GetEmbeddedCsvFileStream("Options_RouteOutput.csv")))
		    {
			    CsvReader csvReader3 = new CsvReader(streamReader3);
			    csvReader3.ReadHeaderLine();
			    CsvRecord csvRecord3 = csvReader3.ReadRecordLine();
			    Options_RouteOutput options_RouteOutput = new Options_RouteOutput();
			    csvRecord3.CopyToMIMEVIAData(options_RouteOutput);
			    _context.Options_RouteOutput = options_RouteOutput;
		    }
		    using (StreamReader streamReader4 = new StreamReader(GetEmbeddedCsvFileStream("Options_VolumeDisplay.csv")))
		    {
			    CsvReader csvReader4 = new CsvReader(streamReader4);
			    csvReader4.ReadHeaderLine();
			    CsvRecord csvRecord4 = csvReader4.ReadRecordLine();
			    Options_VolumeDisplay options_VolumeDisplay = new Options_VolumeDisplay();
			    csvRecord4.CopyToMIMEVIAData(options_VolumeDisplay);
			    _context.Options_VolumeDisplay = options_VolumeDisplay;
		    }
		    // This is the first list-style file. From here until the desire-lines file, every row
		    // becomes its own object instead of one object per file.
		    using (StreamReader streamReader5 = new StreamReader(GetEmbeddedCsvFileStream("Options_ApproachDisplay.csv")))
		    {
			    CsvReader csvReader5 = new CsvReader(streamReader5);
			    csvReader5.ReadHeaderLine();
			    CsvRecord csvRecord5 = csvReader5.ReadRecordLine();
			    // The loop ends when ReadRecordLine returns null at the end of the input. A file
			    // with only a header adds nothing, and rows are appended to the _context list in
			    // file order.
			    while (csvRecord5 != null)
			    {
				    Options_ApproachDisplay options_ApproachDisplay = new Options_ApproachDisplay();
				    csvRecord5.CopyToMIMEVIAData(options_ApproachDisplay);
				    _context.Options_ApproachDisplays.Add(options_ApproachDisplay);
				    csvRecord5 = csvReader5.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader6 = new StreamReader(GetEmbeddedCsvFileStream("Options_AssignDisplayRouteOptions.csv")))
		    {
			    CsvReader csvReader6 = new CsvReader(streamReader6);
			    csvReader6.ReadHeaderLine();
			    CsvRecord csvRecord6 = csvReader6.ReadRecordLine();
			    while (csvRecord6 != null)
			    {
				    Options_AssignDisplayRouteOptions options_AssignDisplayRouteOptions = new Options_AssignDisplayRouteOptions();
				    csvRecord6.CopyToMIMEVIAData(options_AssignDisplayRouteOptions);
				    _context.Options_AssignDisplayRouteOptions.Add(options_AssignDisplayRouteOptions);
				    csvRecord6 = csvReader6.ReadRecordLine();
			    }
		    }
		    // Groups are loaded before Options_DetailedTable.csv because each table row searches
		    // _context.Options_DetailedTableGroups for its group.
		    using (StreamReader streamReader7 = new StreamReader(GetEmbeddedCsvFileStream("Options_DetailedTableGroup.csv")))
		    {
			    CsvReader csvReader7 = new CsvReader(streamReader7);
			    csvReader7.ReadHeaderLine();
			    CsvRecord csvRecord7 = csvReader7.ReadRecordLine();
			    while (csvRecord7 != null)
			    {
				    Options_DetailedTableGroup options_DetailedTableGroup = new Options_DetailedTableGroup();
				    csvRecord7.CopyToMIMEVIAData(options_DetailedTableGroup);
				    _context.Options_DetailedTableGroups.Add(options_DetailedTableGroup);
				    csvRecord7 = csvReader7.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader8 = new StreamReader(GetEmbeddedCsvFileStream("Options_DetailedTable.csv")))
		    {
			    CsvReader csvReader8 = new CsvReader(streamReader8);
			    csvReader8.ReadHeaderLine();
			    CsvRecord csvRecord8 = csvReader8.ReadRecordLine();
			    while (csvRecord8 != null)
			    {
				    Options_DetailedTable options_DetailedTable = new Options_DetailedTable();
				    csvRecord8.CopyToMIMEVIAData(options_DetailedTable);
				    // The row's Options_DetailedTableGroup_ID field is converted with
				    // Conversion.StringToInt and compared with GroupID. The lambda captures
				    // csvRecord8; it still sees the current row because First runs at once, before
				    // the loop reassigns the variable. If no group matches, First throws
				    // InvalidOperationException and stops the whole import. If several groups
				    // share an ID, the earliest loaded one is picked. For example, a field value
				    // of "3" links the table to the first group whose GroupID is 3.
				    Options_DetailedTableGroup options_DetailedTableGroup = _context.Options_DetailedTableGroups.First((Options_DetailedTableGroup group) => group.GroupID == Conversion.StringToInt(csvRecord8.GetField("Options_DetailedTableGroup_ID")));
				    options_DetailedTable.Options_DetailedTableGroup = options_DetailedTableGroup;
				    csvRecord8 = csvReader8.ReadRecordLine();
			    }
		    }
		    // Lane displays have no parent lookup, and no later step in this method reads them, so
		    // their position in the sequence does not matter to the other imports.
		    using (StreamReader streamReader11 = new StreamReader(GetEmbeddedCsvFileStream("Options_LaneDisplay.csv")))
		    {
			    CsvReader csvReader11 = new CsvReader(streamReader11);
			    csvReader11.ReadHeaderLine();
			    CsvRecord csvRecord11 = csvReader11.ReadRecordLine();
			    while (csvRecord11 != null)
			    {
				    Options_LaneDisplay options_LaneDisplay = new Options_LaneDisplay();
				    csvRecord11.CopyToMIMEVIAData(options_LaneDisplay);
				    _context.Options_LaneDisplays.Add(options_LaneDisplay);
				    csvRecord11 = csvReader11.ReadRecordLine();
			    }
		    }
		    // Movement display groups must already be in _context before
		    // Options_MovementDisplay.csv is read, because each movement display row is resolved
		    // against this list.
		    using (StreamReader streamReader9 = new StreamReader(GetEmbeddedCsvFileStream("Options_MovementDisplayGroup.csv")))
		    {
			    CsvReader csvReader9 = new CsvReader(streamReader9);
			    csvReader9.ReadHeaderLine();
			    CsvRecord csvRecord9 = csvReader9.ReadRecordLine();
			    while (csvRecord9 != null)
			    {
				    Options_MovementDisplayGroup options_MovementDisplayGroup = new Options_MovementDisplayGroup();
				    csvRecord9.CopyToMIMEVIAData(options_MovementDisplayGroup);
				    _context.Options_MovementDisplayGroups.Add(options_MovementDisplayGroup);
				    csvRecord9 = csvReader9.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader10 = new StreamReader(GetEmbeddedCsvFileStream("Options_MovementDisplay.csv")))
		    {
			    CsvReader csvReader10 = new CsvReader(streamReader10);
			    csvReader10.ReadHeaderLine();
			    CsvRecord csvRecord10 = csvReader10.ReadRecordLine();
			    while (csvRecord10 != null)
			    {
				    Options_MovementDisplay options_MovementDisplay = new Options_MovementDisplay();
				    csvRecord10.CopyToMIMEVIAData(options_MovementDisplay);
				    // This uses the same lookup pattern as the detailed tables. Here the
				    // Options_MovementDisplayGroup_ID field is matched against
				    // MovementDisplayGroup_id rather than a GroupID property. A missing match
				    // throws from First and skips every later file, including the workspace read
				    // at the end.
				    Options_MovementDisplayGroup options_MovementDisplayGroup = _context.Options_MovementDisplayGroups.First((Options_MovementDisplayGroup group) => group.MovementDisplayGroup_id == Conversion.StringToInt(csvRecord10.GetField("Options_MovementDisplayGroup_ID")));
				    options_MovementDisplay.Options_MovementDisplayGroup = options_MovementDisplayGroup;
				    csvRecord10 = csvReader10.ReadRecordLine();
			    }
		    }
		    // The output graph, variable run, OD performance, preset report, trip display, report
		    // and PDF naming files that follow are independent lists. Each is appended, in file
		    // order, to its own _context collection.
		    using (StreamReader streamReader12 = new StreamReader(GetEmbeddedCsvFileStream("Options_OutputGraph.csv")))
		    {
			    CsvReader csvReader12 = new CsvReader(streamReader12);
			    csvReader12.ReadHeaderLine();
			    CsvRecord csvRecord12 = csvReader12.ReadRecordLine();
			    while (csvRecord12 != null)
			    {
				    Options_OutputGraph options_OutputGraph = new Options_OutputGraph();
				    csvRecord12.CopyToMIMEVIAData(options_OutputGraph);
				    _context.Options_OutputGraphs.Add(options_OutputGraph);
				    csvRecord12 = csvReader12.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader13 = new StreamReader(GetEmbeddedCsvFileStream("Options_VariableRun.csv")))
		    {
			    CsvReader csvReader13 = new CsvReader(streamReader13);
			    csvReader13.ReadHeaderLine();
			    CsvRecord csvRecord13 = csvReader13.ReadRecordLine();
			    while (csvRecord13 != null)
			    {
				    Options_VariableRun options_VariableRun = new Options_VariableRun();
				    csvRecord13.CopyToMIMEVIAData(options_VariableRun);
				    _context.Options_VariableRuns.Add(options_VariableRun);
				    csvRecord13 = csvReader13.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader14 = new StreamReader(GetEmbeddedCsvFileStream("Options_AssignODPerformance.csv")))
		    {
			    CsvReader csvReader14 = new CsvReader(streamReader14);
			    csvReader14.ReadHeaderLine();
			    CsvRecord csvRecord14 = csvReader14.ReadRecordLine();
			    while (csvRecord14 != null)
			    {
				    Options_AssignODsPerformance options_AssignODsPerformance = new Options_AssignODsPerformance();
				    csvRecord14.CopyToMIMEVIAData(options_AssignODsPerformance);
				    _context.Options_AssignODsPerformance.Add(options_AssignODsPerformance);
				    csvRecord14 = csvReader14.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader15 = new StreamReader(GetEmbeddedCsvFileStream("Options_AssignODPresetReports.csv")))
		    {
			    CsvReader csvReader15 = new CsvReader(streamReader15);
			    csvReader15.ReadHeaderLine();
			    CsvRecord csvRecord15 = csvReader15.ReadRecordLine();
			    while (csvRecord15 != null)
			    {
				    Options_AssignODPresetReports options_AssignODPresetReports = new Options_AssignODPresetReports();
				    csvRecord15.CopyToMIMEVIAData(options_AssignODPresetReports);
				    _context.Options_AssignODPresetReports.Add(options_AssignODPresetReports);
				    csvRecord15 = csvReader15.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader16 = new StreamReader(GetEmbeddedCsvFileStream("Options_AssignODTripDisplay.csv")))
		    {
			    CsvReader csvReader16 = new CsvReader(streamReader16);
			    csvReader16.ReadHeaderLine();
			    CsvRecord csvRecord16 = csvReader16.ReadRecordLine();
			    while (csvRecord16 != null)
			    {
				    Options_AssignODTripDisplay options_AssignODTripDisplay = new Options_AssignODTripDisplay();
				    csvRecord16.CopyToMIMEVIAData(options_AssignODTripDisplay);
				    _context.Options_AssignODTripDisplay.Add(options_AssignODTripDisplay);
				    csvRecord16 = csvReader16.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader17 = new StreamReader(GetEmbeddedCsvFileStream("Options_StandardReport.csv")))
		    {
			    CsvReader csvReader17 = new CsvReader(streamReader17);
			    csvReader17.ReadHeaderLine();
			    CsvRecord csvRecord17 = csvReader17.ReadRecordLine();
			    while (csvRecord17 != null)
			    {
				    Options_StandardReport options_StandardReport = new Options_StandardReport();
				    csvRecord17.CopyToMIMEVIAData(options_StandardReport);
				    _context.Options_StandardReports.Add(options_StandardReport);
				    csvRecord17 = csvReader17.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader18 = new StreamReader(GetEmbeddedCsvFileStream("Options_StandardReportMC.csv")))
		    {
			    CsvReader csvReader18 = new CsvReader(streamReader18);
			    csvReader18.ReadHeaderLine();
			    CsvRecord csvRecord18 = csvReader18.ReadRecordLine();
			    while (csvRecord18 != null)
			    {
				    Options_StandardReportMC options_StandardReportMC = new Options_StandardReportMC();
				    csvRecord18.CopyToMIMEVIAData(options_StandardReportMC);
				    _context.Options_StandardReportMCs.Add(options_StandardReportMC);
				    csvRecord18 = csvReader18.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader19 = new StreamReader(GetEmbeddedCsvFileStream("Options_UserReport.csv")))
		    {
			    CsvReader csvReader19 = new CsvReader(streamReader19);
			    csvReader19.ReadHeaderLine();
			    CsvRecord csvRecord19 = csvReader19.ReadRecordLine();
			    while (csvRecord19 != null)
			    {
				    Options_UserReport options_UserReport = new Options_UserReport();
				    csvRecord19.CopyToMIMEVIAData(options_UserReport);
				    _context.Options_UserReports.Add(options_UserReport);
				    csvRecord19 = csvReader19.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader20 = new StreamReader(GetEmbeddedCsvFileStream("Options_UserReportMC.csv")))
		    {
			    CsvReader csvReader20 = new CsvReader(streamReader20);
			    csvReader20.ReadHeaderLine();
			    CsvRecord csvRecord20 = csvReader20.ReadRecordLine();
			    while (csvRecord20 != null)
			    {
				    Options_UserReportMC options_UserReportMC = new Options_UserReportMC();
				    csvRecord20.CopyToMIMEVIAData(options_UserReportMC);
				    _context.Options_UserReportMCs.Add(options_UserReportMC);
				    csvRecord20 = csvReader20.ReadRecordLine();
			    }
		    }
		    // Standard report settings are loaded before the fragment settings because each
		    // fragment row points to one of these by ReportID.
		    using (StreamReader streamReader21 = new StreamReader(GetEmbeddedCsvFileStream("StandardReportSetting.csv")))
		    {
			    CsvReader csvReader21 = new CsvReader(streamReader21);
			    csvReader21.ReadHeaderLine();
			    CsvRecord csvRecord21 = csvReader21.ReadRecordLine();
			    while (csvRecord21 != null)
			    {
				    StandardReportSetting standardReportSetting = new StandardReportSetting();
				    csvRecord21.CopyToMIMEVIAData(standardReportSetting);
				    _context.StandardReportSettings.Add(standardReportSetting);
				    csvRecord21 = csvReader21.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader22 = new StreamReader(GetEmbeddedCsvFileStream("StandardReportFragmentSetting.csv")))
		    {
			    CsvReader csvReader22 = new CsvReader(streamReader22);
			    csvReader22.ReadHeaderLine();
			    CsvRecord csvRecord22 = csvReader22.ReadRecordLine();
			    while (csvRecord22 != null)
			    {
				    StandardReportFragmentSetting item = new StandardReportFragmentSetting();
				    csvRecord22.CopyToMIMEVIAData(item);
				    // The StandardReportSetting_ID field is converted with Conversion.StringToInt
				    // and matched against ReportID. For example, a value of "12" picks the first
				    // loaded setting whose ReportID is 12. No match makes First throw, which ends
				    // the import before the PDF naming file and everything after it are read.
				    StandardReportSetting standardReportSetting = _context.StandardReportSettings.First((StandardReportSetting x) => x.ReportID == Conversion.StringToInt(csvRecord22.GetField("StandardReportSetting_ID")));
				    item.StandardReportSetting = standardReportSetting;
				    csvRecord22 = csvReader22.ReadRecordLine();
			    }
		    }
		    using (StreamReader streamReader23 = new StreamReader(GetEmbeddedCsvFileStream("Options_OutputPDFNaming.csv")))
		    {
			    CsvReader csvReader23 = new CsvReader(streamReader23);
			    csvReader23.ReadHeaderLine();
			    CsvRecord csvRecord23 = csvReader23.ReadRecordLine();
			    while (csvRecord23 != null)
			    {
				    Options_OutputPDFNaming options_OutputPDFNaming = new Options_OutputPDFNaming();
				    csvRecord23.CopyToMIMEVIAData(options_OutputPDFNaming);
				    _context.Options_OutputPDFNaming.Add(options_OutputPDFNaming);
				    csvRecord23 = csvReader23.ReadRecordLine();
			    }
		    }
		    // From here on the files return to one object each: the first data row fills a single
		    // object, which is assigned directly to one _context property.
		    using (StreamReader streamReader24 = new StreamReader(GetEmbeddedCsvFileStream("Options_DesireLinesDisplay.csv")))
		    {
			    CsvReader csvReader24 = new CsvReader(streamReader24);
			    csvReader24.ReadHeaderLine();
			    CsvRecord csvRecord24 = csvReader24.ReadRecordLine();
			    Options_DesireLinesDisplay options_DesireLinesDisplay = new Options_DesireLinesDisplay();
			    csvRecord24.CopyToMIMEVIAData(options_DesireLinesDisplay);
			    _context.Options_DesireLinesDisplay = options_DesireLinesDisplay;
		    }
		    using (StreamReader streamReader25 = new StreamReader(GetEmbeddedCsvFileStream("Options_TripMatrix.csv")))
		    {
			    CsvReader csvReader25 = new CsvReader(streamReader25);
			    csvReader25.ReadHeaderLine();
			    CsvRecord csvRecord25 = csvReader25.ReadRecordLine();
			    Options_TripMatrix options_TripMatrix = new Options_TripMatrix();
			    csvRecord25.CopyToMIMEVIAData(options_TripMatrix);
			    _context.Options_TripMatrix = options_TripMatrix;
		    }
		    using (StreamReader streamReader26 = new StreamReader(GetEmbeddedCsvFileStream("Options_AssignBinODVolumes.csv")))
		    {
			    CsvReader csvReader26 = new CsvReader(streamReader26);
			    csvReader26.ReadHeaderLine();
			    CsvRecord csvRecord26 = csvReader26.ReadRecordLine();
			    Options_AssignBinODVolumes options_AssignBinODVolumes = new Options_AssignBinODVolumes();
			    csvRecord26.CopyToMIMEVIAData(options_AssignBinODVolumes);
			    _context.Options_AssignBinODVolumes = options_AssignBinODVolumes;
		    }
		    using (StreamReader streamReader27 = new StreamReader(GetEmbeddedCsvFileStream("Options_GATripsDisplay.csv")))
		    {
			    CsvReader csvReader27 = new CsvReader(streamReader27);
			    csvReader27.ReadHeaderLine();
			    CsvRecord csvRecord27 = csvReader27.ReadRecordLine();
			    Options_GATripsDisplay options_GATripsDisplay = new Options_GATripsDisplay();
			    csvRecord27.CopyToMIMEVIAData(options_GATripsDisplay);
			    _context.Options_GATripsDisplay = options_GATripsDisplay;
		    }
		    using (StreamReader streamReader28 = new StreamReader(GetEmbeddedCsvFileStream("Options_AssignODDisplays.csv")))
		    {
			    CsvReader csvReader28 = new CsvReader(streamReader28);
			    csvReader28.ReadHeaderLine();
			    CsvRecord csvRecord28 = csvReader28.ReadRecordLine();
			    Options_AssignODDisplays options_AssignODDisplays = new Options_AssignODDisplays();
			    csvRecord28.CopyToMIMEVIAData(options_AssignODDisplays);
			    _context.Options_AssignODDisplays = options_AssignODDisplays;
		    }
		    using (StreamReader streamReader29 = new StreamReader(GetEmbeddedCsvFileStream("Options_ProjectSummary.csv")))
		    {
			    CsvReader csvReader29 = new CsvReader(streamReader29);
			    csvReader29.ReadHeaderLine();
			    CsvRecord csvRecord29 = csvReader29.ReadRecordLine();
			    Options_ProjectSummary options_ProjectSummary = new Options_ProjectSummary();
			    csvRecord29.CopyToMIMEVIAData(options_ProjectSummary);
			    _context.Options_ProjectSummary = options_ProjectSummary;
		    }
		    // The workspace is the last file read. Besides the usual copy, two of its properties
		    // need their own conversion step.
		    using (StreamReader streamReader30 = new StreamReader(GetEmbeddedCsvFileStream("UserWorkspace.csv")))
		    {
			    CsvReader csvReader30 = new CsvReader(streamReader30);
			    csvReader30.ReadHeaderLine();
			    CsvRecord csvRecord30 = csvReader30.ReadRecordLine();
			    UserWorkspace userWorkspace = new UserWorkspace();
			    csvRecord30.CopyToMIMEVIAData(userWorkspace);
			    // One converter instance is reused for both GridLength fields.
			    GridLengthConverter gridLengthConverter = new GridLengthConverter();
			    // CopyToMIMEVIAData does not fill the GridLength properties, so they are parsed here
			    // from the raw fields. GridLengthConverter accepts "Auto", a star value, or a
			    // pixel number. For example, "2*" becomes a star length of 2, and "250" becomes
			    // 250 pixels. Text it cannot parse makes ConvertFromString throw.
			    userWorkspace.DisplayPane_GridSize = ((GridLength)gridLengthConverter.ConvertFromString(csvRecord30.GetField("DisplayPane_GridSize")));
			    // The map view size is read from its own MapView_GridSize field, independent of
			    // the display pane value. If this parse throws, DisplayPane_GridSize has already
			    // been set on the local object.
			    userWorkspace.MapView_GridSize = ((GridLength)gridLengthConverter.ConvertFromString(csvRecord30.GetField("MapView_GridSize")));
			    // The workspace is attached to _context only after both grid sizes have parsed, so
			    // a conversion error leaves UserWorkspace unset on the new model.
			    _context.UserWorkspace = userWorkspace;
		    }
	    }
	}
}
