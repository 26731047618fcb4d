/*
 * Translates a hexadecimal model-code string into a product number, a category code, a
 * soft-category or function code and a destination code, and decides from registry entries whether
 * licence data may be backed up or restored. The three lookups share one pattern: parse the
 * string, switch on the value, fill all four ref outputs and return true straight from the
 * matching case. An unknown code, an unlisted destination or a parse exception ends in false, with
 * the ref outputs left as the caller passed them. Some cases read shared installation state:
 * _instrallationInfo.DestinationsCode picks the product for the 0x1xxx to 0x9xxx codes, and the
 * installation model code read through Instance changes three entries of the first main lookup.
 * CheckLicense uses none of the lookups and only combines two hidden-registry opens with one
 * normal registry read.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using System;

namespace Lorvolin.Bus.Asx.FW.Common
{

	/// <summary>
	/// ライセンスキー　読取記録クラス
	/// </summary>
	///
	public partial class LicenceKeyManage
	{

    /// <summary>
    /// モデルコードから本体情報を取得する
    /// </summary>
    /// <param name="strModelCode">モデルコード</param>
    /// <param name="strProductNo">型式</param>
    /// <param name="intCategory">カテゴリコード</param>
    /// <param name="intSoftCategory">ソフトカテゴリーコード</param>
    /// <param name="intDestinations">仕向けコード</param>
    /// <returns></returns>
    private bool GetMainInfoFromModelCode( string strModelCode, ref string strProductNo, ref int intCategory, ref int intSoftCategory, ref int intDestinations )
    {
      // bRet is only ever set to false in this method. A true result comes only from a return
      // inside a matching case, so falling out of the switch or landing in the catch both yield
      // false.
      bool bRet = false;

      try
      {
        bRet = false;

        // Parses the caller's code as base 16, so "0232" becomes 0x0232 (562) and selects that
        // case. A string that is not valid hex throws here, before any ref output is written, and
        // the catch turns that into false.
        int intMCode = System.Convert.ToInt32( strModelCode, 16 );
        // The installation's own model code is parsed before the switch, even for cases that never
        // use it. If that string is not plain hex digits, the exception makes every lookup in this
        // method return false. Here i only matters for the 0x0241, 0x0408 and 0x1552 cases.
        int i = int.Parse(Instance.InstallationInfo.ModelCode, System.Globalization.NumberStyles.HexNumber);

        // The cases below 0x1000 map one code to one fixed result. The 0x1001 to 0x2002 cases
        // instead choose their result from the installed destination code.
        switch ( intMCode ) //Main-========================
        {
          // Codes 0x0201 and 0x0202 both report the same product number. They differ only in the
          // destination code they write (0 and 1).
          case 0x0201:

            strProductNo = "DG-ASM200";
            intCategory = 1;
            intSoftCategory = 1;
            intDestinations = 0;
            return true;

          case 0x0211:

            strProductNo = "DG-ASM20";
            intCategory = 1;
            intSoftCategory = 2;
                        intDestinations = 0;
                        return true;


          case 0x0206:

            strProductNo = "WV-ASM200";
            intCategory = 1;
            intSoftCategory = 1;
            intDestinations = 6;
            return true;

          case 0x0231:

            strProductNo = "WV-ASM300";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 6;
            return true;

          // The soft category and destination of this entry depend on the installation's own model
          // code, not only on strModelCode.
          case 0x0241:

            strProductNo = "WV-ASM300UG";
            intCategory = 1;
            // When the installation model code is 0x0232, this entry takes that code's soft
            // category 5 and destination 3. Any other installation code gives 3 and 6. For
            // example, an installation code of "0232" with strModelCode "0241" yields soft
            // category 5 and destination 3.
            if (i == 0x0232)
                        {
                            intSoftCategory = 5;
                            intDestinations = 3;
                        }
                        else
                        {
                            intSoftCategory = 3;
                            intDestinations = 6;
                        }
            return true;

          case 0x0242:

            strProductNo = "WV-ASM300UGW";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 6;
            return true;

          case 0x0291:

            // The product number here is the enum member's name from ToString, not a string
            // literal. Renaming the enum member changes the text written to strProductNo.
            strProductNo = RetailModelCodeGlobal.WV_ASM201.ToString();
            intCategory = 3;
            intSoftCategory = 1;
            intDestinations = 6;
            return true;

          case 0x0212:

            strProductNo = "WV-ASM20";
            intCategory = 1;
            intSoftCategory = 2;
                        intDestinations = 6;
                        return true;

          case 0x0235:
            strProductNo = "WV-ASM30";
            intCategory = 1;
            intSoftCategory = 4;
                        intDestinations = 6;
                        return true;

          // Category 4 is reported only by this code in this method. Its soft category and
          // destination follow the same i == 0x0232 rule as 0x0241.
          case 0x0408:

            strProductNo = "WV-ASM300LITE";
            intCategory = 4;
                        if (i == 0x0232)
                        {
                            intSoftCategory = 5;
                            intDestinations = 3;
                        }
                        else
                        {
                            intSoftCategory = 3;
                            intDestinations = 6;
                        }
            return true;

          case 0x1552:

            strProductNo = "WJ-NXC05W";
            intCategory = 5;
                        // Category 5 is reported only by 0x1552. It uses the same i == 0x0232
                        // switch between the (5, 3) and (3, 6) pairs as the two entries above.
                        if (i == 0x0232)
                        {
                            intSoftCategory = 5;
                            intDestinations = 3;
                        }
                        else
                        {
                            intSoftCategory = 3;
                            intDestinations = 6;
                        }
            return true;


          case 0x0202:

            strProductNo = "WV-ASM200";
            intCategory = 1;
            intSoftCategory = 1;
            intDestinations = 1;
            return true;

          case 0x0233:

            strProductNo = "WV-ASM300R";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 1;
            return true;


          case 0x0205:

            strProductNo = "WV-ASM200W";
            intCategory = 1;
            intSoftCategory = 1;
            intDestinations = 1;
            return true;

          case 0x0234:

            strProductNo = "WV-ASM300W";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 1;
            return true;

          case 0x0203:

            strProductNo = "WV-ASM200E";
            intCategory = 1;
            intSoftCategory = 1;
            intDestinations = 2;
            return true;


          case 0x0204:

            strProductNo = "WV-ASM200/CH";
            intCategory = 1;
            intSoftCategory = 1;
            intDestinations = 3;
            return true;

          // Of the fixed entries, only this one writes soft category 5 unconditionally. The i ==
          // 0x0232 checks above copy this pair of values (5 and 3).
          case 0x0232:

            strProductNo = "WV-ASM300/CH";
            intCategory = 1;
            intSoftCategory =5;
            intDestinations = 3;
            return true;

          case 0x0292:

            // Like 0x0291, the product number comes from an enum name and the category is 3, but
            // the destination written here is 3 instead of 6.
            strProductNo = RetailModelCodeChina.WV_ASM201CH.ToString();
            intCategory = 3;
            intSoftCategory = 1;
            intDestinations = 3;
            return true;



          // From this case on, the category is 2. The product number depends on
          // _instrallationInfo.DestinationsCode, which these branches check as 0x00, 0x06, 0x01,
          // 0x02 and 0x03.
          case 0x1001:

            // Each branch copies the matched destination code into intDestinations. For example, a
            // DestinationsCode of 0x02 gives the product number ending in E, soft category 1 and
            // destination 2.
            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASM200";
              intCategory = 2;
              intSoftCategory = 1;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASM200";
              intCategory = 2;
              intSoftCategory = 1;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "WV-ASM200";
              intCategory = 2;
              intSoftCategory = 1;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "WV-ASM200E";
              intCategory = 2;
              intSoftCategory = 1;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              strProductNo = "WV-ASM200/CH";
              intCategory = 2;
              intSoftCategory = 1;
              intDestinations =0x03;
              return true;
            }
            // Any destination code outside the five branches reaches this break. The method then
            // returns false and leaves all four ref outputs unchanged.
            break;

          case 0x1002:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASM300";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASM300";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "WV-ASM300";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "WV-ASM300E";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              // With destination 0x03, this method reports soft category 5 for 0x1002, matching
              // the fixed 0x0232 entry. GetMainInfoFromModelCode2 reports 3 for the same input.
              strProductNo = "WV-ASM300/CH";
              intCategory = 2;
              intSoftCategory = 5;
              intDestinations =3;
              return true;
            }
            break;

          // Only destinations 0x00 and 0x06 are recognised for 0x2001 and 0x2002. Destinations
          // 0x01, 0x02 and 0x03 fall to the break and return false.
          case 0x2001:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASM20";
              intCategory = 2;
              intSoftCategory = 2;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASM20";
              intCategory = 2;
              intSoftCategory = 2;
              intDestinations = 6;
              return true;
            }
            break;

          case 0x2002:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASM30";
              intCategory = 2;
              intSoftCategory = 4;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASM30";
              intCategory = 2;
              intSoftCategory = 4;
              intDestinations = 6;
              return true;
            }
            break;

          default:
            break;
        }

      }
      catch
      {
        // Catches only exceptions from the two parses, since the case bodies do nothing that can
        // throw. The result is the same false as an unknown code.
        bRet = false;
      }

      return bRet;
    }
    /// <summary>
    /// モデルコードから本体情報を取得する(新仕様)
    /// </summary>
    /// <param name="strModelCode">モデルコード</param>
    /// <param name="strProductNo">型式</param>
    /// <param name="intCategory">カテゴリコード</param>
    /// <param name="intSoftCategory">ソフトカテゴリーコード</param>
    /// <param name="intDestinations">仕向けコード</param>
    /// <returns></returns>
    private bool GetMainInfoFromModelCode2( string strModelCode, ref string strProductNo, ref int intCategory, ref int intSoftCategory, ref int intDestinations )
    {
      // Works like GetMainInfoFromModelCode over a smaller code set. It never reads the
      // installation model code, so installation state enters only through
      // _instrallationInfo.DestinationsCode in the 0x1002 and 0x2002 cases.
      bool bRet = false;

      try
      {
        bRet = false;

        // Only the caller's code is parsed here. A bad hex string is therefore the only way this
        // method reaches its catch.
        int intMCode = System.Convert.ToInt32( strModelCode, 16 );

        switch ( intMCode ) //Main-========================
        {
          // 0x0201 has a case but breaks at once, so it returns false as if it were unknown.
          // Removing the case would not change the result.
          case 0x0201:

            break;

          case 0x0231:

            strProductNo = "WV-ASM300";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 6;
            return true;

          // Unlike the first main lookup, this entry always reports soft category 3 and
          // destination 6, whatever the installation model code is. The same holds for 0x0408 and
          // 0x1552 below.
          case 0x0241:

            strProductNo = "WV-ASM300UG";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 6;
            return true;

          case 0x0242:

            strProductNo = "WV-ASM300UGW";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 6;
            return true;

          case 0x0235:
            strProductNo = "WV-ASM30";
            intCategory = 1;
            intSoftCategory = 4;
            intDestinations = 6;
            return true;

          case 0x0408:

            strProductNo = "WV-ASM300LITE";
            intCategory = 4;
            intSoftCategory = 3;
            intDestinations = 6;
            return true;

          case 0x1552:

            strProductNo = "WJ-NXC05W";
            intCategory = 5;
            intSoftCategory = 3;
            intDestinations = 6;
            return true;


          case 0x0233:

            strProductNo = "WV-ASM300R";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 1;
            return true;


          case 0x0234:

            strProductNo = "WV-ASM300W";
            intCategory = 1;
            intSoftCategory = 3;
            intDestinations = 1;
            return true;

          case 0x0232:

            strProductNo = "WV-ASM300/CH";
            intCategory = 1;
            intSoftCategory = 5;
            intDestinations = 3;
            return true;



          // The destination branches match those of 0x1002 in the first main lookup, except for
          // destination 0x03.
          case 0x1002:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASM300";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASM300";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "WV-ASM300";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "WV-ASM300E";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              // Here destination 0x03 yields soft category 3, not 5, so the two main lookups
              // disagree for this input. Callers depend on which of the two they invoke.
              strProductNo = "WV-ASM300/CH";
              intCategory = 2;
              intSoftCategory = 3;
              intDestinations = 3;
              return true;
            }
            break;



          // Only destinations 0x00 and 0x06 are mapped. Any other destination code returns false.
          case 0x2002:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASM30";
              intCategory = 2;
              intSoftCategory = 4;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASM30";
              intCategory = 2;
              intSoftCategory = 4;
              intDestinations = 6;
              return true;
            }
            break;

          default:
            break;
        }

      }
      catch
      {
        bRet = false;
      }

      return bRet;
    }

    /// <summary>
    /// オプションを認識する
    /// </summary>
    /// <param name="strModelCode">モデルコード</param>
    /// <param name="strProductNo">型式</param>
    /// <param name="intCategory">カテゴリコード</param>
    /// <param name="intFunction">機能コード</param>
    /// <param name="intDestinations">仕向けコード</param>
    /// <returns></returns>
    private bool GetOptionInfoFromModelCode( string strModelCode, ref string strProductNo, ref int intCategory, ref int intFunction, ref int intDestinations )
    {
      // Has the same shape as the main lookups, but the third output is a function code rather
      // than a soft category. The fixed codes below 0x1000 all report category 1.
      bool bRet = false;

      try
      {
        // A string that is not valid hex throws here and is turned into false by the catch, before
        // any output is touched.
        int intMCode = System.Convert.ToInt32( strModelCode, 16 );

        switch ( intMCode ) //Main-========================
        {
          // In the fixed entries, the function code is shared across destinations. For example,
          // 0x0311, 0x0316, 0x0312, 0x0313 and 0x0314 all give function 2 and differ in
          // destination (0, 6, 1, 2, 3).
          case 0x0311:

            strProductNo = "DG-ASE202";
            intCategory = 1;
            intFunction = 2;
            intDestinations = 0;
            return true;
          case 0x0321:

            strProductNo = "DG-ASE203";
            intCategory = 1;
            intFunction = 3;
            intDestinations = 0;
            return true;
          case 0x0331:

            strProductNo = "DG-ASE204";
            intCategory = 1;
            intFunction = 4;
            intDestinations = 0;
            return true;
          case 0x0412:

            strProductNo = "Z-ASE250";
            intCategory = 1;
            intFunction = 5;
            intDestinations = 0;
            return true;


          case 0x0316:

            strProductNo = "WV-ASE202";
            intCategory = 1;
            intFunction = 2;
            intDestinations = 6;
            return true;

          case 0x0326:

            strProductNo = "WV-ASE203";
            intCategory = 1;
            intFunction = 3;
            intDestinations = 6;
            return true;

          case 0x0336:

            strProductNo = "WV-ASE204";
            intCategory = 1;
            intFunction = 4;
            intDestinations = 6;
            return true;

          // Function 8 comes from both 0x0421 and 0x0422. The destination-branched code 0x9009
          // reports it too, with category 2.
          case 0x0421:

            strProductNo = "WV-ASE231";
            intCategory = 1;
            intFunction = 8;
            intDestinations = 6;
            return true;

          case 0x0341:

            strProductNo = "WV-ASE205";
            intCategory = 1;
            intFunction = 9;
            intDestinations = 6;
            return true;

          case 0x0343:

            strProductNo = "WV-ASE205W";
            intCategory = 1;
            intFunction = 9;
            intDestinations = 6;
            return true;

          case 0x0344:

            strProductNo = "WV-ASE205JW";
            intCategory = 1;
            intFunction = 9;
            intDestinations = 6;
            return true;

          case 0x0317:

            strProductNo = "WV-ASE202JW";
            intCategory = 1;
            intFunction = 2;
            intDestinations = 6;
            return true;

          case 0x0327:

            strProductNo = "WV-ASE203JW";
            intCategory = 1;
            intFunction = 3;
            intDestinations = 6;
            return true;

          case 0x0422:

            strProductNo = "WV-ASE231W";
            intCategory = 1;
            intFunction = 8;
            intDestinations = 6;
            return true;

          // The product number is taken from the enum member name. The china entry 0x0406 uses the
          // same pattern with destination 3.
          case 0x0405:

            strProductNo = RetailModelCodeGlobal.WV_HEATMAP.ToString();
            intCategory = 1;
            intFunction = 10;
            intDestinations = 6;
            return true;

          case 0x0423:

            strProductNo = "WV-ASE232W";
            intCategory = 1;
            intFunction = 11;
            intDestinations = 6;
            return true;

          case 0x0413:

            strProductNo = "Z-ASE251W";
            intCategory = 1;
            intFunction = 12;
            intDestinations = 6;
            return true;

          case 0x0351:

            strProductNo = "WV-ASE306";
            intCategory = 1;
            intFunction = 13;
            intDestinations = 6;
            return true;

          case 0x0352:

            strProductNo = "WV-ASE306W";
            intCategory = 1;
            intFunction = 13;
            intDestinations = 6;
            return true;

          case 0x0312:

            strProductNo = "WV-ASE202";
            intCategory = 1;
            intFunction = 2;
            intDestinations = 1;
            return true;

          case 0x0322:

            strProductNo = "WV-ASE203";
            intCategory = 1;
            intFunction = 3;
            intDestinations = 1;
            return true;

          case 0x0332:

            strProductNo = "WV-ASE204";
            intCategory = 1;
            intFunction = 4;
            intDestinations = 1;
            return true;

          case 0x0315:

            strProductNo = "WV-ASE202W";
            intCategory = 1;
            intFunction = 2;
            intDestinations = 1;
            return true;

          case 0x0325:

            strProductNo = "WV-ASE203W";
            intCategory = 1;
            intFunction = 3;
            intDestinations = 1;
            return true;

          case 0x0335:

            strProductNo = "WV-ASE204W";
            intCategory = 1;
            intFunction = 4;
            intDestinations = 1;
            return true;

          case 0x0313:

            strProductNo = "WV-ASE202E";
            intCategory = 1;
            intFunction = 2;
            intDestinations = 2;
            return true;

          case 0x0323:

            strProductNo = "WV-ASE203E";
            intCategory = 1;
            intFunction = 3;
            intDestinations = 2;
            return true;

          case 0x0333:

            strProductNo = "WV-ASE204E";
            intCategory = 1;
            intFunction = 4;
            intDestinations = 2;
            return true;

          case 0x0314:

            strProductNo = "WV-ASE202/CH";
            intCategory = 1;
            intFunction = 2;
            intDestinations = 3;
            return true;

          case 0x0324:

            strProductNo = "WV-ASE203/CH";
            intCategory = 1;
            intFunction = 3;
            intDestinations = 3;
            return true;

          case 0x0334:

            strProductNo = "WV-ASE204/CH";
            intCategory = 1;
            intFunction = 4;
            intDestinations = 3;
            return true;

          case 0x0342:

            strProductNo = "WV-ASE205/CH";
            intCategory = 1;
            intFunction = 9;
            intDestinations = 3;
            return true;

          case 0x0406:

            strProductNo = RetailModelCodeChina.WV_HEATMAPCH.ToString();
            intCategory = 1;
            intFunction = 10;
            intDestinations = 3;
            return true;



          // From here the result depends on _instrallationInfo.DestinationsCode. Each branch
          // writes that same value into intDestinations, and a destination with no branch falls
          // through to false.
          case 0x3002:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASE202";
              intCategory = 2;
              intFunction = 2;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASE202";
              intCategory = 2;
              intFunction = 2;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "WV-ASE202";
              intCategory = 2;
              intFunction = 2;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "WV-ASE202E";
              intCategory = 2;
              intFunction = 2;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              strProductNo = "WV-ASE202/CH";
              intCategory = 2;
              intFunction = 2;
              intDestinations = 3;
              return true;
            }
            break;

          case 0x3004:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "DG-ASE204";
              intCategory = 2;
              intFunction = 4;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASE204";
              intCategory = 2;
              intFunction = 4;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "WV-ASE204";
              intCategory = 2;
              intFunction = 4;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "WV-ASE204E";
              intCategory = 2;
              intFunction = 4;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              strProductNo = "WV-ASE204/CH";
              intCategory = 2;
              intFunction = 4;
              intDestinations = 3;
              return true;
            }
            break;
          // Only destination 0x00 is recognised for 0x4050. Every other installation destination
          // returns false for this code.
          case 0x4050:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "Z-ASE250";
              intCategory = 2;
              intFunction = 5;
              intDestinations = 0;
              return true;
            }
            break;
          // Of the destination-branched cases, this is the only one that reports category 1 rather
          // than 2. The product number is the same in all five branches, and only the destination
          // written differs.
          case 0x9001:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "HOSHIBA";
              intCategory = 1;
              intFunction = 6;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "HOSHIBA";
              intCategory = 1;
              intFunction = 6;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "HOSHIBA";
              intCategory = 1;
              intFunction = 6;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              strProductNo = "HOSHIBA";
              intCategory = 1;
              intFunction = 6;
              intDestinations = 3;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "HOSHIBA";
              intCategory = 1;
              intFunction = 6;
              intDestinations = 6;
              return true;
            }
            break;

          case 0x9009:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "WV-ASE231";
              intCategory = 2;
              intFunction = 8;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASE231";
              intCategory = 2;
              intFunction = 8;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "WV-ASE231";
              intCategory = 2;
              intFunction = 8;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "WV-ASE231";
              intCategory = 2;
              intFunction = 8;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              strProductNo = "WV-ASE231";
              intCategory = 2;
              intFunction = 8;
              intDestinations = 3;
              return true;
            }
            break;

          // Only destinations 0x06 and 0x03 are mapped for 0x3005. Destinations 0x00, 0x01 and
          // 0x02 return false.
          case 0x3005:

            if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASE205";
              intCategory = 2;
              intFunction = 9;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              strProductNo = "WV-ASE205/CH";
              intCategory = 2;
              intFunction = 9;
              intDestinations = 3;
              return true;
            }

            break;
          // This is the only destination-dependent code with no branching. It accepts any
          // installation destination code and copies it through unchanged, so it returns true even
          // for values that the other cases reject.
          case 0x4001:

            strProductNo = DemoModelCodeCommon.HEATMAP.ToString();
            intCategory = 2;
            intFunction = 10;
            // Copies the installation destination as it is. For example, a DestinationsCode of 5
            // yields intDestinations 5, a value that none of the fixed entries produce.
            intDestinations = _instrallationInfo.DestinationsCode; 
            return true;
          case 0x4002:

            if ( _instrallationInfo.DestinationsCode == 0x00 )
            {
              strProductNo = "WV-ASE232W";
              intCategory = 2;
              intFunction = 11;
              intDestinations = 0;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "WV-ASE232W";
              intCategory = 2;
              intFunction = 11;
              intDestinations = 6;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x01 )
            {
              strProductNo = "WV-ASE232W";
              intCategory = 2;
              intFunction = 11;
              intDestinations = 1;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "WV-ASE232W";
              intCategory = 2;
              intFunction = 11;
              intDestinations = 2;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x03 )
            {
              strProductNo = "WV-ASE232W";
              intCategory = 2;
              intFunction = 11;
              intDestinations = 3;
              return true;
            }
            break;

          // Only destinations 0x06 and 0x02 are accepted. Both branches write the destination they
          // matched: the first copies it from _instrallationInfo and the second writes the
          // literal, which gives the same number.
          case 0x4051:

            if ( _instrallationInfo.DestinationsCode == 0x06 )
            {
              strProductNo = "Z-ASE251W";
              intCategory = 2;
              intFunction = 12;
              intDestinations = _instrallationInfo.DestinationsCode;
              return true;
            }
            else if ( _instrallationInfo.DestinationsCode == 0x02 )
            {
              strProductNo = "Z-ASE251W";
              intCategory = 2;
              intFunction = 12;
              intDestinations = 0x02;
              return true;
            }
            break;
          default:
            break;
        }

      }
      catch
      {
        // Reached only through a parse failure of strModelCode. The method then returns the false
        // that bRet already holds.
        bRet = false;
      }

      // Reached for unknown codes, unmatched destinations and exceptions. Every true result
      // returns earlier from inside the switch.
      return bRet;
    }

		/// <summary>
		/// バックアップ可否のチェック
		/// </summary>
		/// <returns></returns>
		public LicenseStatus CheckLicense()
		{

			// 型式番号設定情報の書き込み日時の確認
			IntPtr ret1 = RegHideOpen((_SoftwarePass + PRODUCT_TYPE_PASS_NO).Replace("SOFTWARE\\", "").Replace("Wow6432Node\\", ""));
			// Both hidden-registry keys are opened with every "SOFTWARE\" and "Wow6432Node\"
			// segment removed from the combined path. For example, "SOFTWARE\Wow6432Node\App\Key"
			// becomes "App\Key". A zero handle is treated as "no write information present".
			IntPtr ret2 = RegHideOpen((_SoftwarePass + PRODUCT_TYPE_PASS_DAY).Replace("SOFTWARE\\", "").Replace("Wow6432Node\\", ""));

			// Reads the stored use-information value from the ordinary registry. A null result
			// rules out both backup and recovery, whatever the two handles hold.
			byte[] bLicenseRead = ReadNormalRegistry(_SoftwarePass + MPRD_INFO_USE_PASS, MPRD_INFO_USE_NAME);

			// None is the default, and it is also the result whenever bLicenseRead is null.
			LicenseStatus licStatus = LicenseStatus.None;
			// Decision table: both handles non-zero with data present gives BackupAllowed; at
			// least one zero handle with data present gives RecoveryAllowed; missing data gives
			// None. For example, ret1 valid, ret2 zero and data present gives RecoveryAllowed.
			if (ret1 != IntPtr.Zero && ret2 != IntPtr.Zero && bLicenseRead != null)
			{
				APLog.Print("TRACE", APLog.LogLevel.Debug, "CheckLicense バックアップ可");
				licStatus = LicenseStatus.BackupAllowed;
			}
			else if ((ret1 == IntPtr.Zero || ret2 == IntPtr.Zero) && bLicenseRead != null)
			{
				// いずれかの書き込み情報がないので復元用として使用できる

				APLog.Print("TRACE", APLog.LogLevel.Debug, "CheckLicense 復元可");
				licStatus = LicenseStatus.RecoveryAllowed;
			}
			else
			{
				APLog.Print("TRACE", APLog.LogLevel.Debug, "CheckLicense バックアップも復元も不可");
				licStatus = LicenseStatus.None;
			}
			// Returns one of the three states chosen above. Each branch also writes a debug trace
			// line through APLog first.
			return licStatus;

		}
	}
}
