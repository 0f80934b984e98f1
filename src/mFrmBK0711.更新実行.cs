/*
 * Runs the stock-count update for the stores and departments chosen on the form and writes the
 * results as stock records inside one database transaction. sub更新実行処理 drives the run: it rebuilds
 * the shared store and department tables, opens the transaction and calls each step in turn. Each
 * step runs only if the one before succeeded. The three ledger queries go through the shared
 * aggregation form gFrm集計明細 and are merged into gdtbMain, keyed by store, department, JAN and
 * MKUBN. Department ratios in gdtbBumonG turn selling values into cost values, and those rows
 * become stock records written through gobjZaitz. The run commits only if every step succeeds;
 * otherwise it rolls back.
 */
using cntFkeyPanel;
using cntHaedPanel;
using Frm集計明細;
using Frmプリント範囲;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NnsTextBox;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using cls共通;
using clsBUMON;
using clsCommDB;
using clsOTNATZ;
using clsSNAME;
using clsSYOHN;
using clsSYSTM;
using clsTANAKAN;
using clsTANTO;
using clsTAXMF;
using clsTENPO;
using clsZAITZ;

namespace BK0711
{
    public partial class mFrmBK0711 : Form
    {
        // ******************************************************
        // 商品マスター取得
        // ******************************************************
        private void subSyohn_Get(int intTenpo, long lngJan, DataRow RowM)
        {
            // gobjSyohn is a shared object, so each call clears it first and uses only slot 0 of
            // mudtSYOHN as both the lookup key and the result.
            clsSYOHN.mclsSYOHN objSyohn = ModBK0711_Main.gobjSyohn;
            objSyohn.mintSyohnTenpoLock = ModBK0711_Main.gintSyohnTenpoLock;
            objSyohn.sub商品_Clear_All();
            int intINDEX = 0;
            objSyohn.mudtSYOHN[intINDEX].mintKAISYA = ModBK0711_Main.gintIni会社;
            objSyohn.mudtSYOHN[intINDEX].mintTENPO = intTenpo;
            objSyohn.mudtSYOHN[intINDEX].mlngCD = lngJan;
            // When the lookup fails, RowM is left untouched and keeps whatever it already held,
            // such as the column defaults "" and 0 set in subgdtbMain_New_Set.
            if (objSyohn.fnc商品_get())
            {
                RowM["HINBAN"] = objSyohn.mudtSYOHN[intINDEX].mstrHINBAN;
                RowM["COLONO"] = objSyohn.mudtSYOHN[intINDEX].mintCOLONO;
                RowM["SIZENO"] = objSyohn.mudtSYOHN[intINDEX].mintSIZENO;
                RowM["KISETU"] = objSyohn.mudtSYOHN[intINDEX].mintKISETU;
                RowM["COLOR"] = objSyohn.mudtSYOHN[intINDEX].mstrCOLOR;
                RowM["SSIZE"] = objSyohn.mudtSYOHN[intINDEX].mstrSSIZE;
            }
        }
        /// <summary>
        /// gdtbMain 作成
        /// </summary>
        /// <remarks></remarks>
        private void subgdtbMain_New_Set()
        {
            // The four key columns are collected here so they can be set as the composite primary
            // key. Rows.Find then needs all four values, and adding a second row with the same
            // four values throws a ConstraintException.
            DataColumn[] objKey = new DataColumn[4];
            // The old table is disposed and the global reference is replaced, so any code still
            // holding the previous DataTable object keeps the old, empty schema.
            ModBK0711_Main.gdtbMain.Dispose();
            ModBK0711_Main.gdtbMain = new DataTable();
            var argobjTbl1 = ModBK0711_Main.gdtbMain;
            objKey[0] = argobjTbl1.Columns.Add("TENPO", typeof(int));
            argobjTbl1.Columns["TENPO"].DefaultValue = 0;
            objKey[1] = argobjTbl1.Columns.Add("BUMON", typeof(int));
            argobjTbl1.Columns["BUMON"].DefaultValue = 0;
            objKey[2] = argobjTbl1.Columns.Add("JAN", typeof(long));
            argobjTbl1.Columns["JAN"].DefaultValue = 0;
            objKey[3] = argobjTbl1.Columns.Add("MKUBN", typeof(int));
            argobjTbl1.Columns["MKUBN"].DefaultValue = 0;
            argobjTbl1.PrimaryKey = objKey;
            // 棚卸　　
            argobjTbl1.Columns.Add("TAKOSU", typeof(decimal));
            argobjTbl1.Columns["TAKOSU"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TADKEI", typeof(decimal));
            argobjTbl1.Columns["TADKEI"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TADKEIS", typeof(decimal));
            argobjTbl1.Columns["TADKEIS"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TAUKEI", typeof(decimal));
            argobjTbl1.Columns["TAUKEI"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TAUKEIS", typeof(decimal));
            argobjTbl1.Columns["TAUKEIS"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TYKOSU", typeof(decimal));
            argobjTbl1.Columns["TYKOSU"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TYDKEI", typeof(decimal));
            argobjTbl1.Columns["TYDKEI"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TYDKEIS", typeof(decimal));
            argobjTbl1.Columns["TYDKEIS"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TYUKEI", typeof(decimal));
            argobjTbl1.Columns["TYUKEI"].DefaultValue = 0;
            argobjTbl1.Columns.Add("TYUKEIS", typeof(decimal));
            argobjTbl1.Columns["TYUKEIS"].DefaultValue = 0;
            argobjTbl1.Columns.Add("STIME", typeof(int));
            argobjTbl1.Columns["STIME"].DefaultValue = 0;
            // The product attribute columns default to "" or 0, so a row whose JAN is not found by
            // subSyohn_Get still converts cleanly in Fnc在庫ＴＲ作成処理.
            argobjTbl1.Columns.Add("HINBAN", typeof(string));
            argobjTbl1.Columns["HINBAN"].DefaultValue = "";
            argobjTbl1.Columns.Add("COLONO", typeof(int));
            argobjTbl1.Columns["COLONO"].DefaultValue = 0;
            argobjTbl1.Columns.Add("SIZENO", typeof(int));
            argobjTbl1.Columns["SIZENO"].DefaultValue = 0;
            argobjTbl1.Columns.Add("KISETU", typeof(int));
            argobjTbl1.Columns["KISETU"].DefaultValue = 0;
            argobjTbl1.Columns.Add("COLOR", typeof(string));
            argobjTbl1.Columns["COLOR"].DefaultValue = "";
            argobjTbl1.Columns.Add("SSIZE", typeof(string));
            argobjTbl1.Columns["SSIZE"].DefaultValue = "";
        }

        /// <summary>
        /// 部門合計データテーブル作成
        /// </summary>
        /// <remarks></remarks>
        private void subgdtbBumonG_New_Set()
        {
            // Keyed on store and department only, so all JANs of one department in one store share
            // a single row. RITU is that row's ratio, and GENKARITU is the fallback ratio.
            DataColumn[] objKey = new DataColumn[2];
            ModBK0711_Main.gdtbBumonG.Dispose();
            ModBK0711_Main.gdtbBumonG = new DataTable();
            var argobjTbl1 = ModBK0711_Main.gdtbBumonG;
            objKey[0] = argobjTbl1.Columns.Add("TENPO", typeof(int));
            argobjTbl1.Columns["TENPO"].DefaultValue = 0;
            objKey[1] = argobjTbl1.Columns.Add("BUMON", typeof(int));
            argobjTbl1.Columns["BUMON"].DefaultValue = 0;
            argobjTbl1.PrimaryKey = objKey;
            argobjTbl1.Columns.Add("DKEI", typeof(decimal));
            argobjTbl1.Columns["DKEI"].DefaultValue = 0;
            argobjTbl1.Columns.Add("UKEI", typeof(decimal));
            argobjTbl1.Columns["UKEI"].DefaultValue = 0;
            argobjTbl1.Columns.Add("RITU", typeof(decimal));
            argobjTbl1.Columns["RITU"].DefaultValue = 0;
            argobjTbl1.Columns.Add("GENKARITU", typeof(decimal));
            argobjTbl1.Columns["GENKARITU"].DefaultValue = 0;
        }
        /// <summary>
        /// 売価還元処理 main
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool Fnc売価還元_Main()
        {
            // Always returns true. The two steps must run in this order, because the second one
            // reads the RITU values that the first one writes.
            bool blnReturn = true;
            subBumon_GRitu_Get();
            subBumon_GRitu_To_gdtbMain();
            return blnReturn;
        }
        /// <summary>
        /// 売価還元率取得
        /// </summary>
        /// <remarks></remarks>
        private void subBumon_GRitu_Get()
        {
            // For each store/department row, RITU is derived from the cost total DKEI divided by
            // the selling total UKEI. Rows where that division is not usable fall back to
            // GENKARITU.
            decimal decRitu;
            decimal decDkei;
            decimal decUkei;
            int intBumon;
            DataRow rowBG;
            for (int intI = 0; intI <= ModBK0711_Main.gdtbBumonG.Rows.Count - 1; intI++)
            {
                rowBG = ModBK0711_Main.gdtbBumonG.Rows[intI];
                intBumon = Conversions.ToInteger(rowBG["BUMON"]);
                decDkei = Conversions.ToDecimal(rowBG["DKEI"]);
                decUkei = Conversions.ToDecimal(rowBG["UKEI"]);
                // The non-short-circuit | and & evaluate both sides, which is harmless here
                // because both are plain comparisons. A zero on either side (for example DKEI 0
                // with UKEI 500) takes GENKARITU and also avoids dividing by zero.
                if (decDkei == 0 | decUkei == 0)
                {
                    decRitu = Conversions.ToDecimal(rowBG["GENKARITU"]);
                }
                else if (decDkei > 0 & decUkei < 0)
                {
                    decRitu = Conversions.ToDecimal(rowBG["GENKARITU"]);
                }
                else if (decDkei < 0 & decUkei > 0)
                {
                    decRitu = Conversions.ToDecimal(rowBG["GENKARITU"]);
                }
                else if (decDkei < 0 & decUkei < 0)
                {
                    // Both negative: -600 and -1000 become 600 / 1000 = 0.6, the same value that
                    // plain division of the two negatives gives.
                    decRitu = decDkei * -1 / (decUkei * -1);
                }
                else
                {
                    // Both positive: DKEI 600 with UKEI 1000 gives a ratio of 0.6.
                    decRitu = decDkei / decUkei;
                }

                // The ratio passes through the shared gobj4Out5in object with type 1 and KETA 5.
                // Only its mdecOutData result is stored in RITU.
                var objM45 = ModBK0711_Main.gobj4Out5in;
                objM45.mdecInData = decRitu;
                objM45.mintInType = 1;
                objM45.mintInKETA = 5;
                objM45.sub4Out5In();
                rowBG["RITU"] = objM45.mdecOutData;
            }
        }

        /// <summary>
        /// Applies each store/department ratio to every detail row, so cost values follow the
        /// selling values. Example: TAUKEI 1000 with RITU 0.6 gives TADKEI 600, after passing
        /// through Fnc4Out5In.
        /// </summary>
        private void subBumon_GRitu_To_gdtbMain()
        {
            decimal decRitu;
            int intTenpo;
            int intBumon;
            DataRow rowM;
            DataRow rowBG;
            object[] aobjKey = new object[2];

            for (int intI = 0; intI <= ModBK0711_Main.gdtbMain.Rows.Count - 1; intI++)
            {
                rowM = ModBK0711_Main.gdtbMain.Rows[intI];
                intTenpo = Conversions.ToInteger(rowM["TENPO"]);
                intBumon = Conversions.ToInteger(rowM["BUMON"]);
                aobjKey[0] = intTenpo;
                aobjKey[1] = intBumon;
                // The key array holds values in the same order as the gdtbBumonG primary key
                // (TENPO, BUMON). Reversing them would find the wrong row or no row.
                rowBG = ModBK0711_Main.gdtbBumonG.Rows.Find(aobjKey);
                // A department that has detail rows but no summary row gets a new row here.
                // GENKARITU is set to 0 and subBumon_Get fills the rest. This new row was not part
                // of the subBumon_GRitu_Get loop, so its RITU is whatever the row holds after
                // subBumon_Get.
                if (rowBG is null)
                {
                    rowBG = ModBK0711_Main.gdtbBumonG.NewRow();
                    rowBG["TENPO"] = intTenpo;
                    rowBG["BUMON"] = intBumon;
                    rowBG["GENKARITU"] = 0M;
                    subBumon_Get(intBumon, rowBG);
                    ModBK0711_Main.gdtbBumonG.Rows.Add(rowBG);
                }

                decRitu = Conversions.ToDecimal(rowBG["RITU"]);
                // All four cost columns use the same ratio. The S variants are scaled separately
                // from their own selling columns and are not derived from the unsuffixed results.
                rowM["TADKEI"] = ModBK0711_Main.Fnc4Out5In(Conversions.ToDecimal(rowM["TAUKEI"]) * decRitu);
                rowM["TYDKEI"] = ModBK0711_Main.Fnc4Out5In(Conversions.ToDecimal(rowM["TYUKEI"]) * decRitu);
                rowM["TADKEIS"] = ModBK0711_Main.Fnc4Out5In(Conversions.ToDecimal(rowM["TAUKEIS"]) * decRitu);
                rowM["TYDKEIS"] = ModBK0711_Main.Fnc4Out5In(Conversions.ToDecimal(rowM["TYUKEIS"]) * decRitu);
            }
        }
        /// <summary>
        /// 画面初期化
        /// </summary>
        /// <remarks></remarks>
        private void sub画面初期化()
        {
            // The date box starts at today's date in yyyy/MM/dd form. Later steps strip the
            // slashes and parse it as a yyyyMMdd integer, so the box must keep that layout.
            txtDate.Text = Strings.Format(DateAndTime.Now, "yyyy/MM/dd");
            // Slot 1 of gudt項目Data supplies the initial store range. Fnc帳簿在庫取得 later reads these
            // boxes back as the store filter.
            txtTenpoFrom.Text = Conversions.ToString(ModBK0711_Main.gudt項目Data[1].mlngInitFrom);
            txtTenpoTo.Text = Conversions.ToString(ModBK0711_Main.gudt項目Data[1].mlngInitTo);
            sub店舗設定();
            // The department list is shown with its TA_FLAG column. That flag picks, per
            // department, which values Fnc棚卸判定設定 writes into the counted-stock fields.
            sub一覧設定(dgvBumon, ModBK0711_Main.gobjBumon.fnc部門一覧_get(ModBK0711_Main.gintIni会社), "TA_FLAG");
        }

        /// <summary>
        /// 在庫ＴＲ作成
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool Fnc在庫ＴＲ作成処理()
        {
            // Returns false at the first record that fails to write and leaves the remaining rows
            // unwritten. Rolling back the rows already written is left to the caller's
            // transaction.
            bool blnReturn = true;

            int intI;
            int intCnt = ModBK0711_Main.gdtbMain.Rows.Count;
            int intDate = Conversions.ToInteger(Strings.Replace(txtDate.Text, "/", ""));
            DataRow rowM;
            var objZAITZ = ModBK0711_Main.gobjZaitz;
            // The shared stock object is bound to the run's open transaction, so its writes commit
            // or roll back together with the other steps.
            objZAITZ.mtrnOracle = mtrnOracle;
            // The target store list is fetched once before the loop and then checked per row with
            // Array.IndexOf.
            int[] aint対象店舗 = Fnc対象店舗取得();
            for (intI = 0; intI <= intCnt - 1; intI++)
            {
                rowM = ModBK0711_Main.gdtbMain.Rows[intI];
                // The same object is reused for every row, so it is cleared first. Otherwise
                // values from the previous row's record would carry into this one.
                objZAITZ.sub在庫ＴＲ_clear();
                objZAITZ.mintZKAISYA = ModBK0711_Main.gintIni会社;
                objZAITZ.mintZSDATE = intDate;
                objZAITZ.mintZTENPO = Conversions.ToInteger(rowM["TENPO"]);
                objZAITZ.mintZBUMON = Conversions.ToInteger(rowM["BUMON"]);
                objZAITZ.mlngZJAN = Conversions.ToLong(rowM["JAN"]);
                objZAITZ.mintZMKUBN = Conversions.ToInteger(rowM["MKUBN"]);
                // Only stores marked with TANA_FLAG 1 get stock records. The department's
                // TA_FLAG decides the counted-stock fields. Mode 4 skips the record entirely, so
                // no stock record is written for that row.
                if (Array.IndexOf(aint対象店舗, objZAITZ.mintZTENPO) >= 0 && Fnc棚卸判定設定(rowM, objZAITZ.mintZBUMON) != 4)
                {
                    // Fnc棚卸判定設定 has already set the TA fields as a side effect during the
                    // condition check above, so both halves of the record are filled before
                    // Fnc在庫ＴＲ_Data_Set runs.
                    objZAITZ.mdecZTYKosu = Conversions.ToDecimal(rowM["TYKOSU"]);
                    // Conversion.Int drops the fraction toward negative infinity: 600.7 becomes
                    // 600 and -2.5 becomes -3. Counts such as TYKOSU are stored without this
                    // truncation.
                    objZAITZ.mdecZTYDkei = Conversions.ToDecimal(Conversion.Int(rowM["TYDKEI"]));
                    objZAITZ.mdecZTYDkeis = Conversions.ToDecimal(Conversion.Int(rowM["TYDKEIS"]));
                    objZAITZ.mdecZTYUkei = Conversions.ToDecimal(Conversion.Int(rowM["TYUKEI"]));
                    objZAITZ.mdecZTYUkeis = Conversions.ToDecimal(Conversion.Int(rowM["TYUKEIS"]));
                    objZAITZ.mstrHINBAN = Conversions.ToString(rowM["HINBAN"]);
                    objZAITZ.mintCOLONO = Conversions.ToInteger(rowM["COLONO"]);
                    objZAITZ.mintSIZENO = Conversions.ToInteger(rowM["SIZENO"]);
                    objZAITZ.mintKISETU = Conversions.ToInteger(rowM["KISETU"]);
                    objZAITZ.mstrCOLOR = Conversions.ToString(rowM["COLOR"]);
                    objZAITZ.mstrSSIZE = Conversions.ToString(rowM["SSIZE"]);
                    objZAITZ.mintTTNMTNO = ModBK0711_Main.gintIni端末;
                    objZAITZ.mstrTPGMID = ModBK0711_Main.gstrPGMID;
                    if (!objZAITZ.Fnc在庫ＴＲ_Data_Set())
                    {
                        return false;
                    }
                }
            }

            return blnReturn;
        }
        /// <summary>
        /// Sets the counted-stock (TA) fields of the shared gobjZaitz from the department's TA_FLAG
        /// and returns the flag. 1 copies the TA columns, 2 copies the TY columns into the TA
        /// fields, and 3 zeroes them. Any other value, such as 4, sets none of them. A department
        /// missing from gdtbBumon returns 1 without setting the TA fields.
        /// </summary>
        private int Fnc棚卸判定設定(DataRow rowM, int intBumon)
        {
            int intTAFlag;
            object[] aobjKey = new object[1];
            DataRow rowB;
            var objZAITZ = ModBK0711_Main.gobjZaitz;
            aobjKey[0] = intBumon;
            // gdtbBumon must have BUMON as its single-column primary key for Rows.Find to work.
            // sub部門設定_To_gdtbBumon rebuilds it earlier in the run.
            rowB = ModBK0711_Main.gdtbBumon.Rows.Find(aobjKey);
            if (rowB is null)
            {
                intTAFlag = 1;
            }
            else
            {
                intTAFlag = Conversions.ToInteger(rowB["TA_FLAG"]);
                switch (intTAFlag)
                {
                    case 1:
                        {
                            objZAITZ.mdecZTAKosu = Conversions.ToDecimal(rowM["TAKOSU"]);
                            objZAITZ.mdecZTADkei = Conversions.ToDecimal(Conversion.Int(rowM["TADKEI"]));
                            objZAITZ.mdecZTADkeis = Conversions.ToDecimal(Conversion.Int(rowM["TADKEIS"]));
                            objZAITZ.mdecZTAUkei = Conversions.ToDecimal(Conversion.Int(rowM["TAUKEI"]));
                            objZAITZ.mdecZTAUkeis = Conversions.ToDecimal(Conversion.Int(rowM["TAUKEIS"]));
                            break;
                        }

                    // For this department the counted values are taken from the TY columns, so the
                    // record's TA and TY fields carry the same numbers.
                    case 2:
                        {
                            objZAITZ.mdecZTAKosu = Conversions.ToDecimal(rowM["TYKOSU"]);
                            objZAITZ.mdecZTADkei = Conversions.ToDecimal(Conversion.Int(rowM["TYDKEI"]));
                            objZAITZ.mdecZTADkeis = Conversions.ToDecimal(Conversion.Int(rowM["TYDKEIS"]));
                            objZAITZ.mdecZTAUkei = Conversions.ToDecimal(Conversion.Int(rowM["TYUKEI"]));
                            objZAITZ.mdecZTAUkeis = Conversions.ToDecimal(Conversion.Int(rowM["TYUKEIS"]));
                            break;
                        }

                    case 3:
                        {
                            objZAITZ.mdecZTAKosu = 0M;
                            objZAITZ.mdecZTADkei = 0M;
                            objZAITZ.mdecZTADkeis = 0M;
                            objZAITZ.mdecZTAUkei = 0M;
                            objZAITZ.mdecZTAUkeis = 0M;
                            break;
                        }
                }
            }
            return intTAFlag;
        }
        /// <summary>
        /// 帳簿、期首、期間取得
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool Fnc帳簿在庫取得_Main()
        {
            // Runs the three ledger queries in a fixed order and stops at the first one that fails
            // or is cancelled. Each query merges its result into gdtbMain under its own mode
            // number (1, 2, 3). The progress bar shows steps 5 to 7 along the way.
            bool blnReturn = true;
            CntFP.mcntFPintPbar[1] = 5;
            CntFP.cntsubFP_Disp(6);
            if (Fnc期首在庫取得())
            {
                CntFP.mcntFPintPbar[1] = 6;
                CntFP.cntsubFP_Disp(6);
                if (Fnc期間仕入取得())
                {
                    CntFP.mcntFPintPbar[1] = 7;
                    CntFP.cntsubFP_Disp(6);
                    if (!Fnc帳簿在庫取得())
                    {
                        blnReturn = false;
                    }
                }
                else
                {
                    blnReturn = false;
                }
            }
            else
            {
                blnReturn = false;
            }

            return blnReturn;
        }
        /// <summary>
        /// 期首在庫
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool Fnc期首在庫取得()
        {
            // All three queries share the one gFrm集計明細 instance. subPara_new is called before any
            // parameter is set, and the result is read only after ShowDialog returns.
            bool blnReturn = true;
            var mFrm集計 = ModBK0711_Main.gFrm集計明細;
            mFrm集計.subPara_new();
            mFrm集計.gintDataTableNo = 1;
            // 売上
            mFrm集計.gintBaraType = 1;
            mFrm集計.gintTanaDate = 0;
            // 棚卸抽出
            mFrm集計.gblnTanaFlag = true;
            // ヒント
            mFrm集計.gParaヒント[4].strHinto = " /*+ INDEX(urtzm urtzm_idx_3) USE_HASH( A Z ) */ ";
            mFrm集計.gParaヒント[6].strHinto = " /*+ INDEX(sitzm sitzm_idx_3) USE_HASH( A Z ) */ ";
            mFrm集計.gParaヒント[8].strHinto = " /*+ INDEX(idotz idotz_idx_3) USE_HASH( A Z ) */ ";


            // 基本条件_反映日
            mFrm集計.gPara基本[1].blnWhereFlag = true;
            mFrm集計.gPara基本[1].lngFrom = ModBK0711_Main.gintDateK;
            mFrm集計.gPara基本[1].lngTo = ModBK0711_Main.gintDateK;

            // 店舗
            mFrm集計.gPara基本[3].intGroup = 0;

            // 部門
            mFrm集計.gPara基本[6].intGroup = 1;

            // JAN
            mFrm集計.gPara基本[10].intGroup = 2;

            // 売上
            mFrm集計.gPara取得[1].blnGetFlag = true;


            mFrm集計.gPara明細[1].blnGetFlag = true;
            mFrm集計.gPara明細[2].blnGetFlag = true;
            mFrm集計.gPara明細[3].blnGetFlag = true;
            mFrm集計.gPara明細[C_レジ].blnGetFlag = true;

            mFrm集計.ShowDialog();
            // Cancelling the dialog sets gblnCancel. This method then returns false, which makes
            // the caller roll back.
            if (!mFrm集計.gblnCancel)
            {
                SubDtbTable_To_GdtbMain(1);
            }
            else
            {
                blnReturn = false;
            }

            return blnReturn;
        }
        /// <summary>
        /// 期間仕入
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool Fnc期間仕入取得()
        {
            bool blnReturn = true;
            var mFrm集計 = ModBK0711_Main.gFrm集計明細;
            mFrm集計.subPara_new();
            mFrm集計.gintDataTableNo = 1;
            // 売上
            mFrm集計.gintBaraType = 1;
            mFrm集計.gintTanaDate = 0;
            // 棚卸抽出
            mFrm集計.gblnTanaFlag = true;
            // ヒント
            mFrm集計.gParaヒント[4].strHinto = " /*+ INDEX(urtzm urtzm_idx_3) USE_HASH( A Z ) */ ";
            mFrm集計.gParaヒント[6].strHinto = " /*+ INDEX(sitzm sitzm_idx_3) USE_HASH( A Z ) */ ";


            // 基本条件_反映日
            mFrm集計.gPara基本[1].blnWhereFlag = true;
            mFrm集計.gPara基本[1].lngFrom = ModBK0711_Main.gintDateK;
            // Unlike the other two queries, this range spans from gintDateK to the run date
            // gintDate.
            mFrm集計.gPara基本[1].lngTo = ModBK0711_Main.gintDate;

            // 店舗
            mFrm集計.gPara基本[3].intGroup = 0;

            // 部門
            mFrm集計.gPara基本[6].intGroup = 1;

            // JAN
            mFrm集計.gPara基本[10].intGroup = 2;

            // 仕入
            mFrm集計.gPara取得[53].blnGetFlag = true;

            // 返品
            mFrm集計.gPara取得[51].blnGetFlag = true;


            mFrm集計.gPara明細[2].blnGetFlag = true;
            mFrm集計.gPara明細[3].blnGetFlag = true;
            mFrm集計.gPara明細[C_担当者].blnGetFlag = true;

            mFrm集計.ShowDialog();
            if (!mFrm集計.gblnCancel)
            {
                // Mode 2 tells SubDtbTable_To_GdtbMain that these rows come from this query rather
                // than from the queries in modes 1 and 3.
                SubDtbTable_To_GdtbMain(2);
            }
            else
            {
                blnReturn = false;
            }

            return blnReturn;
        }
        /// <summary>
        /// 帳簿在庫
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        private bool Fnc帳簿在庫取得()
        {
            bool blnReturn = true;
            var mFrm集計 = ModBK0711_Main.gFrm集計明細;
            mFrm集計.subPara_new();
            mFrm集計.gintDataTableNo = 1;
            // 売上
            mFrm集計.gintBaraType = 1;
            // Only this query sets gblnFrmDisp. The other two leave it at whatever subPara_new
            // sets.
            mFrm集計.gblnFrmDisp = true;
            // 棚卸抽出
            mFrm集計.gblnTanaFlag = true;
            // ヒント
            mFrm集計.gParaヒント[4].strHinto = " /*+ INDEX(urtzm urtzm_idx_3) USE_HASH( A Z ) */ ";
            mFrm集計.gParaヒント[6].strHinto = " /*+ INDEX(sitzm sitzm_idx_3) USE_HASH( A Z ) */ ";
            mFrm集計.gParaヒント[8].strHinto = " /*+ INDEX(idotz idotz_idx_3) USE_HASH( A Z ) */ ";

            // Group
            mFrm集計.gPara基本[3].intGroup = 0;
            mFrm集計.gPara基本[6].intGroup = 1;
            mFrm集計.gPara基本[10].intGroup = 2;

            // 基本条件_反映日
            mFrm集計.gPara基本[1].blnWhereFlag = false;
            mFrm集計.gPara基本[1].lngFrom = ModBK0711_Main.gintDate;
            mFrm集計.gPara基本[1].lngTo = ModBK0711_Main.gintDate;

            // 店舗
            mFrm集計.gPara基本[3].blnWhereFlag = true;
            // Conversions.ToInteger throws if either store box is empty or not numeric.
            mFrm集計.gPara基本[3].lngFrom = Conversions.ToInteger(txtTenpoFrom.Text);
            mFrm集計.gPara基本[3].lngTo = Conversions.ToInteger(txtTenpoTo.Text);


            // 在庫（現在）
            mFrm集計.gPara取得[41].blnGetFlag = true;

            // 売上
            mFrm集計.gPara取得[1].blnGetFlag = true;
            // Every movement is combined into slot 41 with weight 1, except cumulative loss below,
            // which has weight -1.
            mFrm集計.gPara取得[1].intTotal41 = 1;
            // 仕入
            mFrm集計.gPara取得[7].blnGetFlag = true;
            mFrm集計.gPara取得[7].intTotal41 = 1;
            // 返品
            mFrm集計.gPara取得[8].blnGetFlag = true;
            mFrm集計.gPara取得[8].intTotal41 = 1;
            // 店間移動（出）
            mFrm集計.gPara取得[9].blnGetFlag = true;
            mFrm集計.gPara取得[9].intTotal41 = 1;
            // 店間移動（入）
            mFrm集計.gPara取得[10].blnGetFlag = true;
            mFrm集計.gPara取得[10].intTotal41 = 1;

            // 累積ロス
            mFrm集計.gPara取得[11].blnGetFlag = true;
            mFrm集計.gPara取得[11].intTotal41 = -1;
            mFrm集計.gPara明細[1].blnGetFlag = true;
            mFrm集計.gPara明細[2].blnGetFlag = true;
            mFrm集計.gPara明細[3].blnGetFlag = true;
            mFrm集計.gPara明細[C_レジ].blnGetFlag = true;

            mFrm集計.ShowDialog();
            if (!mFrm集計.gblnCancel)
            {
                SubDtbTable_To_GdtbMain(3);
            }
            else
            {
                blnReturn = false;
            }

            return blnReturn;
        }
        /// <summary>
        /// 更新実行処理
        /// </summary>
        /// <remarks></remarks>
        private void sub更新実行処理()
        {
            // Runs only after a Yes answer, and the default button is No. Fnc実行前条件チェック returns 0
            // to go ahead, 1 when no store is selected and any other value when no department is
            // selected.
            bool blnReturn = true;
            DialogResult dlgAns;
            int intNum;
            string strMsg;
            DataTable tbl;
            DataView dataView;
            string strTblsortCol = " TENPO , BUMON , JAN , MKUBN ";
            strMsg = "棚卸更新処理を実行してもよいですか。？";
            dlgAns = MessageBox.Show(strMsg, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (dlgAns == DialogResult.Yes)
            {
                intNum = Fnc実行前条件チェック();
                if (intNum == 0)
                {
                    // The form is disabled for the whole run and is re-enabled before the result
                    // message appears, whether the run succeeded or failed.
                    this.Enabled = false;
                    CntFP.mcntFPintPbar[0] = 13;
                    CntFP.mcntFPintPbar[1] = 1;
                    CntFP.cntsubFP_Disp(6);

                    var objC = ModBK0711_Main.gobjCommDB;
                    // Message 37 is shown in the function-key panel only if FncGET_MSG finds it.
                    // Otherwise the panel message is left as it was.
                    if (objC.FncGET_MSG(37, 37))
                    {
                        CntFP.mcntFPstrMsg = objC.mstrMsg_1;
                    }

                    CntFP.cntsubFP_Disp(5);

                    // 棚卸データテーブル初期化
                    ModBK0711_Main.gdtbMain.Clear();
                    ModBK0711_Main.gdtbBumonG.Clear();

                    // yyyy/MM/dd becomes a yyyyMMdd integer. The date manager uses the same value
                    // as both start and end, and gintDateK is the period start date it returns.
                    ModBK0711_Main.gintDate = Conversions.ToInteger(Strings.Replace(txtDate.Text, "/", ""));
                    var objDTM = ModBK0711_Main.gobj日付管理;
                    objDTM.mint期首 = ModBK0711_Main.gint期首;
                    objDTM.mint締日 = ModBK0711_Main.gint締日;
                    objDTM.mintStartDate = ModBK0711_Main.gintDate;
                    objDTM.mintEndDate = ModBK0711_Main.gintDate;
                    objDTM.Fnc日付範囲取得();
                    objDTM.Fnc年月範囲取得();
                    ModBK0711_Main.gintDateK = objDTM.mintStart年日付;
                    // --------------------
                    sub店舗設定_To_gdtbTenpo();
                    CntFP.mcntFPintPbar[1] = 2;
                    CntFP.cntsubFP_Disp(6);
                    sub部門設定_To_gdtbBumon();
                    CntFP.mcntFPintPbar[1] = 3;
                    CntFP.cntsubFP_Disp(6);
                    // The transaction begins before the first write. The count control, the
                    // deletion of the previous count, the stock records, the history and the store
                    // end mark then share one commit.
                    mtrnOracle = ModBK0711_Main.mcnnMate.BeginTransaction();
                    blnReturn = Fnc棚卸管理設定();
                    CntFP.mcntFPintPbar[1] = 4;
                    CntFP.cntsubFP_Disp(6);
                    if (blnReturn)
                    {
                        blnReturn = Fnc前回棚卸削除();
                        CntFP.mcntFPintPbar[1] = 5;
                        CntFP.cntsubFP_Disp(6);
                        if (blnReturn)
                        {
                            blnReturn = Fnc帳簿在庫取得_Main();
                            CntFP.mcntFPintPbar[1] = 8;
                            CntFP.cntsubFP_Disp(6);
                            if (blnReturn)
                            {
                                blnReturn = Fnc棚卸在庫取得_Main();
                                CntFP.mcntFPintPbar[1] = 9;
                                CntFP.cntsubFP_Disp(6);
                                if (blnReturn)
                                {
                                    // Sorting the DefaultView does not reorder the table itself.
                                    // Importing the view rows one by one into an empty Clone (same
                                    // schema and key) produces a table that is physically ordered
                                    // by store, department, JAN and MKUBN. That new table then
                                    // replaces gdtbMain.
                                    dataView = ModBK0711_Main.gdtbMain.DefaultView;
                                    tbl = ModBK0711_Main.gdtbMain.Clone();
                                    dataView.Sort = strTblsortCol;
                                    foreach (DataRowView drv in dataView)
                                        tbl.ImportRow(drv.Row);

                                    ModBK0711_Main.gdtbMain.Clear();
                                    ModBK0711_Main.gdtbMain = tbl;
                                    // Runs after the sort, so the ratios are applied to the table
                                    // that the stock records are written from.
                                    blnReturn = Fnc売価還元_Main();
                                    CntFP.mcntFPintPbar[1] = 10;
                                    CntFP.cntsubFP_Disp(6);
                                    if (blnReturn)
                                    {
                                        blnReturn = Fnc在庫ＴＲ作成処理();
                                        CntFP.mcntFPintPbar[1] = 11;
                                        CntFP.cntsubFP_Disp(6);
                                        if (blnReturn)
                                        {
                                            blnReturn = Fnc棚卸履歴セット();
                                            CntFP.mcntFPintPbar[1] = 12;
                                            CntFP.cntsubFP_Disp(6);
                                            if (blnReturn)
                                            {
                                                // The store end mark is written through gobjTenpo,
                                                // which is bound to the same transaction just before
                                                // the write.
                                                ModBK0711_Main.gobjTenpo.mtrnOracle = mtrnOracle;
                                                blnReturn = FncTenpo_更新終了_set();
                                                CntFP.mcntFPintPbar[1] = 13;
                                                CntFP.cntsubFP_Disp(6);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The progress bar and panel message are reset on both outcomes, before the
                    // transaction is ended.
                    CntFP.mcntFPintPbar[1] = 0;
                    CntFP.cntsubFP_Disp(6);

                    CntFP.mcntFPstrMsg = "";
                    CntFP.cntsubFP_Disp(5);
                    this.Enabled = true;
                    if (blnReturn)
                    {
                        // Commit happens only when every step succeeded. The failure branch
                        // rolls back the run's transaction.
                        mtrnOracle.Commit();
                        strMsg = "棚卸更新処理は正常終了しました。";
                        dlgAns = MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK);
                        // The log and the refreshed store list come after the commit, so they
                        // reflect the stored result.
                        sub結果ログ書出();
                        sub店舗設定();
                    }
                    else
                    {
                        mtrnOracle.Rollback();
                        strMsg = "棚卸更新処理は異常終了しました。";
                        dlgAns = MessageBox.Show(strMsg, "警告", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
                else if (intNum == 1)
                {
                    // Nothing has been opened or changed at this point, so the run just stops
                    // after the message.
                    Interaction.MsgBox("棚卸対象の店舗が設定されていません。", MsgBoxStyle.OkOnly, "処理中止");
                }
                else
                {
                    Interaction.MsgBox("棚卸対象の部門が設定されていません。", MsgBoxStyle.OkOnly, "処理中止");
                }
            }
        }
        /// <summary>
        /// 結果ログ出力
        /// </summary>
        /// <remarks></remarks>
        private void sub結果ログ書出()
        {
            // Writes one log line for each store whose TANA_FLAG is 1 in gdtbTenpo, the same flag
            // that picks the stores given stock records.
            DataRow rowT;
            int intCnt = ModBK0711_Main.gdtbTenpo.Rows.Count;
            // The date is parsed again from the text box, not taken from gintDate. Both come from
            // the same text, so they match unless the box is edited.
            int intDate = Conversions.ToInteger(Strings.Replace(txtDate.Text, "/", ""));
            int intI;
            int intTenpo;
            for (intI = 0; intI <= intCnt - 1; intI++)
            {
                rowT = ModBK0711_Main.gdtbTenpo.Rows[intI];
                if (Conversions.ToInteger(rowT["TANA_FLAG"]) == 1)
                {
                    intTenpo = Conversions.ToInteger(rowT["TENPOCD"]);
                    // Store 12 is written as 00012. The yyyyMMdd integer is written back with
                    // slashes using the 0000/00/00 pattern. Slot 8 of the print-range form's
                    // header names is parsed as a number and written with the #0 pattern, which
                    // throws if that slot is not numeric.
                    ModBK0711_Main.gobjCommDB.psbログ出力(ModBK0711_Main.gstrPGMID + ",棚卸更新店舗 : " + Strings.Format(intTenpo, "00000") + ",棚卸更新日付 : " + Strings.Format(intDate, "0000/00/00") + ",担当者 : " + Strings.Format(Conversions.ToLong(ModBK0711_Main.gFrmプリント範囲.CntHP.mcntHP_NAME[8]), "#0"));
                }
            }
        }
    }
}
