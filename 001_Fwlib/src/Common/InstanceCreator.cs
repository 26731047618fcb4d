using System;
using System.Reflection;

namespace Lorvolin.Bus.Asx.FW.Common
{
	/// <summary>
	/// インスタンス生成クラス。
	/// </summary>
	public static class InstanceCreator
	{
		#region <public method>

		/// <summary>
		/// アセンブリファイルを読み込み、指定した型のインスタンスを生成する。
		/// </summary>
		/// <param name="assemblyPath">アセンブリファイルのパス</param>
		/// <param name="typeName">型名</param>
		/// <returns>生成したインスタンス</returns>
		public static object FromName(string assemblyPath, string typeName)
		{
			Assembly assembly = Assembly.LoadFrom(assemblyPath);
			// Name matching is case-sensitive. An unknown type name yields null, and the type
			// needs a public parameterless constructor.
			return assembly.CreateInstance(typeName, false);
		}

		#endregion
	}
}
