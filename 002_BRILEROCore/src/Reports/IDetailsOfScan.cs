/*
 * Describes one scanned target's result row, with data-contract names and an explicit column
 * order.
 */
using System;
using System.Runtime.Serialization;
using APTAT.DeploymentCore;

namespace BRILERO.Core.Reports
{
	public interface IDetailsOfScan
	{
		[DataMember(Name = "IP", Order = 0)]
		string IP { get; set; }

		[DataMember(Name = "Device Name", Order = 1)]
		string DeviceName { get; set; }

		[DataMember(Name = "OS", Order = 2)]
		string OS { get; set; }

		/// <summary>
		/// TargetUid and SystemFamilyKind are marked ignored, unlike the other six.
		/// </summary>
		[IgnoreDataMember]
		Guid TargetUid { get; set; }

		[IgnoreDataMember]
		SystemFamilyKind SystemFamilyKind { get; set; }

		[DataMember(Name = "Details", Order = 4)]
		string Details { get; set; }

		/// <summary>
		/// Order 3 ranks Status before Details, though it is declared after it.
		/// </summary>
		[DataMember(Name = "Status", Order = 3)]
		DeploymentStatus DeploymentStatus { get; set; }

		[DataMember(Name = "Package", Order = 5)]
		string PackageName { get; set; }
	}
}
