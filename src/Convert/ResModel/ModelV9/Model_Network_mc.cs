/*
 * Marks the class as a data contract that preserves object references and holds the shared event
 * args used for every PropertyChanging notification.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.Serialization;

	[DataContract(IsReference=true)]
	public partial class Model_Network_mc : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
