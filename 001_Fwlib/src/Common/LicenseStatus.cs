using System;

namespace Lorvolin.Bus.Asx.FW.Common
{
	/// <summary>
	/// ライセンスのバックアップ・復元可否
	/// </summary>
	public enum LicenseStatus
	{
		/// <summary>
		/// None is the zero value, so an unset field means neither backup nor recovery.
		/// </summary>
		None,
		BackupAllowed,
		RecoveryAllowed
	}

	/// <summary>
	/// リテール型式(グローバル)
	/// </summary>
	public enum RetailModelCodeGlobal
	{
		WV_ASM201,
		WV_HEATMAP
	}

	/// <summary>
	/// リテール型式(中国)
	/// </summary>
	public enum RetailModelCodeChina
	{
		WV_ASM201CH,
		WV_HEATMAPCH
	}

	/// <summary>
	/// デモ型式(共通)
	/// </summary>
	public enum DemoModelCodeCommon
	{
		HEATMAP
	}
}
