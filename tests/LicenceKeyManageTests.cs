/*
 * Checks that, with no licence present, CheckLicense returns None and writes its refusal line into
 * APLog.log beside the assembly.
 */
using System;
using System.IO;
using Lorvolin.Bus.Asx.FW.Common;
using Xunit;

namespace Lorvolin.Bus.Asx.Tests
{
	public class LicenceKeyManageTests
	{
		[Fact]
		public void CheckLicense_ReturnsNoneWithoutLicence()
		{
			Assert.Equal(LicenseStatus.None, LicenceKeyManage.Instance.CheckLicense());
			Assert.Contains("CheckLicense バックアップも復元も不可", File.ReadAllText(ConstantManager.GetAssemblyPath() + "/APLog.log"));
		}
	}
}
