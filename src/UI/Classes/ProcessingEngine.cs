/*
 * Defines the event-argument types for processing progress and completion. The progress type
 * carries a percentage, a done count out of a total, the current item's name and the processing
 * mode. The completion type carries warning and error counts. Each constructor stores its
 * arguments in public fields as given, without checks.
 */
using System;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;
using AlroVex.SI.Data;
using AlroVex.GUIResources;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes;

public class ProcessingEngineProgressEventArgs : EventArgs
{
  public double progressPercent;
  public int numProgress;
  public int numTotal;
  public string nameCurrentItem;
  public enumSIUIProcessingModes processingMode;

  public ProcessingEngineProgressEventArgs(
    double progressPercent,
    int numProgress,
    int numTotal,
    string nameCurrentItem,
    enumSIUIProcessingModes processingMode)
  {
    this.progressPercent = progressPercent;
    this.numProgress = numProgress;
    this.numTotal = numTotal;
    this.nameCurrentItem = nameCurrentItem;
    this.processingMode = processingMode;
  }
}

public class ProcessingEngineCompleteEventArgs : EventArgs
{
  /// <summary>
  /// Counts are plain ints, so zero means no warnings or errors were reported.
  /// </summary>
  public int numWarnings;
  public int numErrors;

  public ProcessingEngineCompleteEventArgs(int numWarnings, int numErrors)
  {
    this.numWarnings = numWarnings;
    this.numErrors = numErrors;
  }
}
