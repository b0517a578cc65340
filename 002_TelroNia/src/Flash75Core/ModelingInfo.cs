/*
 * Holds the parameters and per-layer plan for a layered build and estimates its resin use. The
 * constructor sets defaults and then runs GetSettings. That method reads prm.cfg, loads pause
 * rows, builds one LayerInfo per image file in the model folder, and applies the pause and
 * layer-group rules. The constructor then runs F75BaseFileRead, which loads machine values from
 * F75Base.sys and overwrites CurLayer. Times stored in milliseconds in both files are held here in
 * seconds and multiplied back when written. Volume and resin figures come from counting bright
 * pixels in each layer image, and those counts are cached per layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelroNia;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;

namespace Flash75Core
{
    class ModelingInfo
    {
        public const string SectionParam = "Param";
        /// <summary>
        /// GetSettings sets this from the number of image files whenever it rebuilds the layer
        /// list. WriteF75BaseFile writes it as TOTALLAYER, but F75BaseFileRead does not read it
        /// back.
        /// </summary>
        public int TotalLayer;                              //総積層数
        public string ModelFolderPath;                      //3Ｄモデルファイルパス

        public double Thick;                                //機種標準積層ピッチ
        public double MoveHight;                            //標準移動時Ｚ昇降量
        public double MoveSpeed;                            //標準移動時Ｚ移動速度
        public double PeelHight;                            //剥離時Ｚ移動量
        public double UpSpeed;                              //積層時Ｚ昇降速度
        public double DownSpeed;                            //下降時Ｚ速度

        public double Irr_Before;                           //露光前待機時間
        public double Irr_After;                            //露光後待機時間
        public double PeelTime;                             //剥離後待機時間

        public double MoveRange;                            //積層時移動量

        /// <summary>
        /// F75BaseFileRead always resets this to null. WriteF75BaseFile writes it as NEEDSTIME, or
        /// writes an empty value when it is unset.
        /// </summary>
        public DateTime? NeedsTime;                         //造形終了予測時刻

        /// <summary>
        /// Returns the list object itself, so changes a caller makes affect what GetSettings
        /// applies next time.
        /// </summary>
        public List<SettingOfLayerGroup> LayerGroupList                {
            get { return _LayerGroupList; }
        }

        public List<LayerInfo> LayerList
        {
            get { return _LayerList; }
        }

        public double Base_Irr_Time;                        //ベース露光時間（ｍｓ）サーバから取得
        public double Base_Irr_Wait;                        //ベース露光遅延時間（ｍｓ）サーバから取得

        public PointDbl Z0ABS;                              //サーバからAPI経由で読込

        public double DensityOfResin;                       //光造形レジンの密度
        public double DotSize;                              //ドットサイズ mm/pixel

        public int CurLayer;                                //現在層
        public double ModelingHight;                        //造形物高さ

        public DateTime CurTime;                            //現在積層時間
        public DateTime StartTime;                          //積層開始時間
        public DateTime EndTime;                            //積層終了時間
        public DateTime? RemainTime;                        //造形完了までの残り時間(hh:mm)
        public DateTime? TotalTime;                         //造形時間合計(hh:mm)

        //2017.1.26
        //緊急停止関連
        public bool StopFlag;

        List<SettingOfLayerGroup> _LayerGroupList = new List<SettingOfLayerGroup>();
        List<LayerInfo> _LayerList = new List<LayerInfo>();

        /// <summary>
        /// The constructor ignores the results of both loaders. A failing read therefore leaves the
        /// defaults below, plus whatever was assigned before the failure.
        /// </summary>
        public ModelingInfo()
        {
            TotalLayer = 0;
            // F75BaseFileRead, called at the end of the constructor, replaces this with
            // CURRENTLAYER from F75Base.sys unless that method fails first.
            CurLayer = 1;   //順番からするといちばん下が1として考えたほうが効率がよさそう
            Thick = 0;
            ModelingHight = 0;
            NeedsTime = null;
            MoveHight = 0;
            MoveSpeed = 0;
            PeelHight = 0;
            UpSpeed = 0;
            DownSpeed = 0;
            Irr_Before = 0;
            Irr_After = 0;
            PeelTime = 0;
            MoveRange = 0;
            CurTime = DateTime.Now;
            StartTime = DateTime.Now;
            EndTime = DateTime.Now;
            RemainTime = null;
            TotalTime = null;
            // ReadFile replaces the resin density from ResinDensity, and F75BaseFileRead replaces
            // the dot size from DOT_SIZE.
            DensityOfResin = 1.2;       //適当に 2016.06.13
            DotSize = 0.01;        //適当に2016.06.13
            Base_Irr_Time = 0;
            Base_Irr_Wait = 0;
            Z0ABS.clear();
            StopFlag = false;

            //2016.04.18 設定ファイル(prm.cfg)から設定を読み込み、層リストを作成する
            GetSettings();

            //2016.04.15 造形データの情報をもつ、F75BASE.SYSファイルの読み込みを行う
            F75BaseFileRead();

        }

        static List<string> comSetNameList = new List<string>();
        /// <summary>
        /// Rebuilds ParamList in place from a copy. It keeps only the items whose Set_Name equals
        /// the name at the same index in comSetNameList, and kept items stay in their original
        /// order. comSetNameList must have at least as many entries as the list, or the indexing
        /// throws.
        /// </summary>
        private void comParamListSortBySetName(ref List<SettingOfLayerGroup> ParamList)
        {
            //リストのソート
            List<SettingOfLayerGroup> paramlist = new List<SettingOfLayerGroup>();
            paramlist.AddRange(ParamList);
            ParamList.Clear();
            for (int i = 0; i < paramlist.Count(); i++)
            {
                if (paramlist[i].Set_Name == comSetNameList[i])
                {
                    ParamList.Add(paramlist[i]);
                }
            }
        }

        /// <summary>
        /// 2016.04.15 prm.cfgファイルから造形パラメータの読み込みを行う
        /// </summary>
        /// <returns></returns>
        private bool ReadFile()
        {
            // Returns false on any exception. Values assigned before the exception remain, and
            // _LayerGroupList may be left cleared or partly filled.
            try
            {
                String CAM = "";
                // The file name is appended directly to the returned folder, so that folder must
                // already end with a separator.
                Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out CAM);
                CAM = CAM + "prm.cfg";

                //ベース露光時間、サーバから取得
                Base_Irr_Time = Ini.GetIniFile(CAM, SectionParam, "BaseProjectTime", 0.0);         //単位：ｍｓ
                // The file stores milliseconds; this line converts to seconds, so 1500 becomes
                // 1.5.
                Base_Irr_Time /= 1000.0;

                //ベース露光遅延時間、サーバから取得
                Base_Irr_Wait = Ini.GetIniFile(CAM, SectionParam, "BaseWaitTime", 0.0);            //単位：ｍｓ
                Base_Irr_Wait /= 1000.0;


                //2016.06.24
                ModelFolderPath = Ini.GetIniFile(CAM, SectionParam, "ModelingFolderPath", "");  //CAM直接
                DensityOfResin = Ini.GetIniFile(CAM, SectionParam, "ResinDensity", 1.2);        //おそらくCAM直接


                // The group list is rebuilt on every read, so groups from an earlier read never
                // survive.
                _LayerGroupList.Clear();
                // Checks five numbered slots. A slot becomes a group only when its OperateUsed_n
                // value is 1, and Set_Name keeps the slot number as text, so groups "1" and "3"
                // can exist without "2".
                for (int i = 1; i <= 5; i++)
                {
                    SettingOfLayerGroup param = new SettingOfLayerGroup();
                    String sect = i.ToString("0");
                    Int32 kugiri = Ini.GetIniFile(CAM, SectionParam, "OperateUsed_" + sect, 0);
                    if (kugiri == 1)                                                                //ラジオボタン
                    {
                        param.Set_Name = sect;
                        param.StartLayer = Ini.GetIniFile(CAM, SectionParam, "OperateStartLayer_" + sect, 0);
                        param.EndLayer = Ini.GetIniFile(CAM, SectionParam, "OperateEndLayer_" + sect, 0);
                        param.IrradiateTime = Ini.GetIniFile(CAM, SectionParam, "OperateProjectTime_" + sect, 0.0) / 1000.0;
                        param.WaitTime = Ini.GetIniFile(CAM, SectionParam, "OperateWaitTime_" + sect, 0.0) / 1000.0;
                        // The fallback passed here is 0, which differs from the class default of
                        // 1.
                        param.IrradiateCount = Ini.GetIniFile(CAM, SectionParam, "OperateRepeat_" + sect, 0);
                        _LayerGroupList.Add(param);
                    }
                }
            }
            catch (System.Exception el)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 2016.06.24
        /// </summary>
        /// <returns></returns>
        public bool WriteFile()
        {
            // Only ModelFolderPath is written back; the other prm.cfg keys are left as they are.
            try
            {
                String CAM;
                Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out CAM);
                CAM = CAM + "prm.cfg";
                Ini.WriteIniFile(CAM, SectionParam, "ModelingFolderPath", ModelFolderPath);

            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 2016.04.18 造形データの情報をもつ、F75BASE.SYSファイルの読み込みを行う
        /// 
        /// </summary>
        /// <returns></returns>
        private bool F75BaseFileRead()
        {
            // Returns false on any exception. Fields read before the failure keep their new
            // values, and later fields keep their old ones.
            try
            {
                String CAM = "";
                Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out CAM);
                CAM = CAM + "F75Base.sys";

                //[BASE]

                CurLayer = Ini.GetIniFile(CAM, "BASE", "CURRENTLAYER", 0);

                //単品造形物の積層ピッチ
                Thick = Ini.GetIniFile(CAM, "BASE", "THICK", 0.0);

                //造形物総合高さ
                ModelingHight = Ini.GetIniFile(CAM, "BASE", "MDL_HIGHT", 0.0);

                //完成予定時間
                NeedsTime = null;



                //I-F:サーバから取得
                MoveHight = Ini.GetIniFile(CAM, "BASE", "MV_HIGHT", 30.0);

                //2016.06.24 Add
                MoveSpeed = Ini.GetIniFile(CAM, "BASE", "MV_SPEED", 0.0);
                PeelHight = Ini.GetIniFile(CAM, "BASE", "PEEL_HIGHT", 0.0);
                UpSpeed = Ini.GetIniFile(CAM, "BASE", "UP_SPEED", 0.0);
                DownSpeed = Ini.GetIniFile(CAM, "BASE", "DOWN_SPEED", 0.0);

                //CAMでmsec単位で管理。
                Double timewait = Ini.GetIniFile(CAM, "BASE", "IRR_BEFORE", 0.0);
                // IRR_BEFORE, IRR_AFTER and PEEL_WAIT are in milliseconds. Dividing here and
                // multiplying by 1000 in WriteF75BaseFile makes a round trip keep the value, for
                // example 250 to 0.25 and back to "250.000000".
                Irr_Before = timewait / 1000.0;


                //露光後待機時間
                timewait = Ini.GetIniFile(CAM, "BASE", "IRR_AFTER", 0.0);
                Irr_After = timewait / 1000.0;


                //剥離後待機時間
                timewait = Ini.GetIniFile(CAM, "BASE", "PEEL_WAIT", 0.0);
                PeelTime = timewait / 1000.0;


                // Z0ABS comes from the ProcSection section rather than BASE. It is parsed from the
                // same text that WriteF75BaseFile produces as two six-decimal numbers separated by
                // a semicolon.
                Z0ABS.set(Ini.GetIniFile(CAM, "ProcSection", "Z0ABS", ""));

                //ドットサイズ
                DotSize = Ini.GetIniFile(CAM, "BASE", "DOT_SIZE", 0.01f);
                MoveRange = Ini.GetIniFile(CAM, "BASE", "Move_Range", 0.0);
            }
            catch (System.Exception el)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 機種標準積層設定ファイルを書き込む。基本的に積層途中においてはファイル更新の必要はない。
        /// 万が一造形途中でCAM終了した場合にファイルを参照するかもしれないとして、一応書き込み機能は用意。
        /// その場合、は各データを一緒に同じブロックで更新すべし。
        /// </summary>
        /// <returns></returns>
        public bool WriteF75BaseFile()
        {
            // A fixed culture makes the numeric text independent of the machine's settings. With
            // ja-JP the decimal mark is a point, so 0.05 is written as "0.050000".
            System.Globalization.CultureInfo ci =
                System.Globalization.CultureInfo.GetCultureInfo("ja-JP");

            try
            {
                String CAM;
                Cam.sysGetPathName(Cam.DriveKind.DRV_FPTB, out CAM);
                CAM = CAM + "F75Base.sys";


                //造形最上位層数。xの場合は全体数x。
                Ini.WriteIniFile(CAM, "BASE", "TOTALLAYER", TotalLayer.ToString());


                //現在層番号（リトライ用。--Retryを付けてプログラムを起動した時に現在何層から再開すれば良いか。
                //CurrentLayerを参照して初期化処理を行う）
                Ini.WriteIniFile(CAM, "BASE", "CURRENTLAYER", CurLayer.ToString());


                //単品造形物の積層ピッチ
                Ini.WriteIniFile(CAM, "BASE", "THICK", Thick.ToString("0.000000", ci));


                //造形物総合高さ
                Ini.WriteIniFile(CAM, "BASE", "MDL_HIGHT", ModelingHight.ToString("0.000000", ci));



                //完成予定時間
                if (NeedsTime.HasValue)
                    Ini.WriteIniFile(CAM, "BASE", "NEEDSTIME", NeedsTime.ToString());
                else
                    Ini.WriteIniFile(CAM, "BASE", "NEEDSTIME", "");


                Ini.WriteIniFile(CAM, "BASE", "MV_HIGHT", MoveHight.ToString("0.000000", ci));  //サーバから取得



                //2016.06.24
                Ini.WriteIniFile(CAM, "BASE", "MV_SPEED", MoveSpeed.ToString("0.000000", ci));  //サーバから取得
                Ini.WriteIniFile(CAM, "BASE", "PEEL_HIGHT", PeelHight.ToString("0.000000", ci));  //サーバから取得
                Ini.WriteIniFile(CAM, "BASE", "UP_SPEED", UpSpeed.ToString("0.000000", ci));  //サーバから取得
                Ini.WriteIniFile(CAM, "BASE", "DOWN_SPEED", DownSpeed.ToString("0.000000", ci));  //サーバから取得
                // Converts the second values back to the milliseconds that F75BaseFileRead
                // expects, for example 0.25 to "250.000000".
                Ini.WriteIniFile(CAM, "BASE", "IRR_BEFORE", (Irr_Before * 1000).ToString("0.000000", ci));  //サーバから取得
                Ini.WriteIniFile(CAM, "BASE", "IRR_AFTER", (Irr_After * 1000).ToString("0.000000", ci));  //サーバから取得
                Ini.WriteIniFile(CAM, "BASE", "PEEL_WAIT", (PeelTime * 1000).ToString("0.000000", ci));  //サーバから取得




                Ini.WriteIniFile(CAM, "ProcSection", "Z0ABS", Z0ABS.ToValueString("{0:0.000000};{1:0.000000}")); //サーバから取得

                //単品移動量
                Ini.WriteIniFile(CAM, "BASE", "Move_RANGE", MoveRange.ToString("0.000000", ci));  //条件取得s

                //需要量はここではなく、PAUSEファイルを読み込む必要がある


            }
            catch (System.Exception e)
            {
                // Keys written before the exception stay in the file, so a failure can leave it
                // with a mix of new and old values.
                return false;
            }
            return true;
        }




        /// <summary>
        /// 2016.04.15 
        /// 設定を読み込み、各層の露光条件と一時停止を設定する。
        /// 
        /// 2016.04.18
        /// </summary>
        public bool GetSettings(bool RebuildLayerList = true)
        {
            // Holds the pause rows. Each row gives a BaseLayer and an Interval, which the loop
            // below applies to every layer.
            dsFlash75.dtPauseDataTable pause = new dsFlash75.dtPauseDataTable();
            // If prm.cfg cannot be read, the method stops here and leaves the layer list and
            // TotalLayer untouched.
            if (ReadFile() == false) return false;


            // If the pause file cannot be read, the method also returns false, but the groups and
            // base times have already been reloaded by ReadFile.
            if (dsFlash75.FillByPauseFile(ref pause, false)  == false) return false;




            double irr = Base_Irr_Time;
            double wait = Base_Irr_Wait;

            // When true, the layers are recreated from the folder's images, with numbers starting
            // at 1 and file names in GetFileList order. A missing folder yields zero layers. When
            // false, existing layers keep their file names and cached pixel counts.
            if (RebuildLayerList == true)
            {
                List<string> flist;
                TotalLayer = GetFileList(ModelFolderPath, out flist);
                _LayerList.Clear();
                for (int i = 0; i < TotalLayer; i++)
                {
                    LayerInfo layer = new LayerInfo();
                    layer.LayerNo = i + 1;
                    layer.IrradiateTime = irr;
                    layer.WaitTime = wait;
                    layer.IrradiateCount = 1;
                    layer.ImageFileName = flist[i];
                    layer.Pasuse = false;
                    _LayerList.Add(layer);
                }
            }

            // For each layer only the first pause row whose BaseLayer has been reached is used.
            // With BaseLayer 10 and Interval 5, layers 10, 15, 20 and so on pause; with Interval 0
            // only layer 10 pauses. A kept layer list starts again from the base values too.
            for (Int32 i = 0; i < _LayerList.Count(); i++)
            {
                _LayerList[i].IrradiateTime = irr;
                _LayerList[i].WaitTime = wait;
                _LayerList[i].IrradiateCount = 1;
                _LayerList[i].Pasuse = false;
                foreach (dsFlash75.dtPauseRow rw in pause)
                {
                    // i is zero-based while BaseLayer is a one-based layer number, hence the i +
                    // 1.
                    if (i + 1 >= rw.BaseLayer)
                    {
                        if (rw.Interval == 0)
                        {
                            if (i + 1 == rw.BaseLayer)
                                _LayerList[i].Pasuse = true;
                            break;
                        }
                        else
                        {
                            // With BaseLayer 10 and Interval 5, layer 17 gives (17 - 10) % 5 = 2,
                            // so it does not pause.
                            if ((i + 1 - rw.BaseLayer) % rw.Interval == 0)//間隔
                            {
                                _LayerList[i].Pasuse = true;
                            }
                            break;
                        };

                    }
                }


                // Group ranges are one-based and inclusive: StartLayer 1 and EndLayer 20 cover i
                // from 0 to 19. The first matching group in list order wins. Groups change the
                // exposure time, count and wait, but not the pause flag.
                for (int j = 0; j < _LayerGroupList.Count(); j++)
                {
                    if (_LayerGroupList[j].StartLayer - 1 <= i && i <= _LayerGroupList[j].EndLayer - 1)
                    {
                        _LayerList[i].IrradiateTime = _LayerGroupList[j].IrradiateTime;
                        _LayerList[i].IrradiateCount = _LayerGroupList[j].IrradiateCount;
                        _LayerList[i].WaitTime = _LayerGroupList[j].WaitTime;
                        break;
                    }
                }
            }

            return true;
        }

        public int GetFileList(string FolderPath, out List<string> FileList)
        {
            //2016.06.28
            try
            {
                // A missing folder raises a message exception that the catch below turns into an
                // empty list and a count of 0.
                if (!Directory.Exists(FolderPath))
                {
                    throw new Exception(Flash75msg.Message(Flash75msg.enMsg.F75_ERR_FOLDER));
                }

                String[] drawFileDir = System.IO.Directory.GetFiles(FolderPath);
                List<string> Lsnam = new List<String>();
                for (int i = 0; i < drawFileDir.Count(); i++)
                {
                    FileAttributes atr = File.GetAttributes(drawFileDir[i]);
                    // Hidden files are skipped even when their extension matches.
                    if ((atr & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        // Upper-casing makes the extension check case-insensitive, so "a.png" and
                        // "A.PNG" both match. Only these five exact extensions are accepted.
                        String ext = Path.GetExtension(drawFileDir[i]).ToUpper();

                        switch (ext)
                        {
                            case ".PNG":
                            case ".BMP":
                            case ".JPG":
                            case ".TIF":
                            case ".GIF":
                                Lsnam.Add(Path.GetFileName(drawFileDir[i]));
                                break;
                        }
                    }
                }

                // Shorter names sort first and equal-length names sort alphabetically, so "1.png",
                // "10.png" and "2.png" come out as "1.png", "2.png", "10.png".
                FileList = Lsnam.OrderBy(wfile => wfile.Length).ThenBy(wfile => wfile).ToList();
                return FileList.Count();

            }
            catch
            {
                // Any exception, including a missing folder, results in an empty list and 0.
                FileList = new List<string>();
                return 0;
            }
        }

        /// <summary>
        /// iLayer is a zero-based index into the layer list, and an index out of range returns 0.
        /// Positive cached counts are returned without opening the image. Otherwise the image is
        /// read and every pixel brighter than half is counted.
        /// </summary>
        public int GetPixelOfLayer(int iLayer)
        {
            int rv = 0;
            try
            {
                if (iLayer < 0 || _LayerList.Count <= iLayer)
                {
                    return 0;
                }
                else if (0 < _LayerList[iLayer].Pixel)
                {
                    return _LayerList[iLayer].Pixel;
                }
                else
                {
                    //2016.07.22 rvのpixel数取得処理改善
                    Bitmap bmp = new Bitmap(String.Format("{0}\\{1}", ModelFolderPath,_LayerList[iLayer].ImageFileName));
                    // Locking as 24bpp RGB gives every pixel three bytes in the order B, G, R,
                    // whatever the file's own format. Stride is the byte length of a padded row.
                    BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                    for (Int32 y = 0; y < bmp.Height; y++)
                    {
                        for (Int32 x = 0; x < bmp.Width; x++)
                        {
                            IntPtr ptr = bmpData.Scan0;
                            // For x = 2, y = 1 and a stride of 12, the offset is 2 * 3 + 12 = 18.
                            int offset = (x * 3) + (bmpData.Stride * y);
                            byte B = Marshal.ReadByte(ptr, offset + 0);
                            byte G = Marshal.ReadByte(ptr, offset + 1);
                            byte R = Marshal.ReadByte(ptr, offset + 2);
                            Color pix = Color.FromArgb(R, G, B);
                            // GetBrightness is (max + min) / 2 of the channels on a 0 to 1 scale.
                            // Pure red (255,0,0) gives exactly 0.5 and is not counted; white gives
                            // 1 and is counted.
                            if (pix.GetBrightness() > 0.5)
                            {
                                rv++;
                            }
                        }
                    }

                    // 2016.07.22ここまで
                    if (bmpData != null)
                    {
                        // The bits are unlocked before Dispose so the bitmap is released in a
                        // normal state.
                        bmp.UnlockBits(bmpData);
                        bmpData = null;
                    }
                    bmp.Dispose();

                    // The count is cached so later area and volume calls skip reading the image
                    // again.
                    _LayerList[iLayer].Pixel = rv;
                    return rv;
                }
            }
            catch (Exception e)
            {
                // Any failure, such as an unreadable image file, returns 0, and nothing is cached.
                return 0;
            }
        }

        /// <summary>
        /// DotSize is in mm per pixel, so the area is in mm². For example, 10000 pixels at 0.01 mm
        /// gives 1 mm².
        /// </summary>
        public double GetAreaOfLayer(int iLayer)
        {
            return GetPixelOfLayer(iLayer) * DotSize * DotSize;
        }

        public double GetVolumeOfLayer(int iLayer)
        {
            // Area in mm² times Thick in mm gives mm³, divided by 1000 for cm³. For 1 mm² at
            // 0.05 mm, the result is 0.00005.
            return (GetAreaOfLayer(iLayer) * Thick) / 1000.0;
        }

        /// <summary>
        /// Adds every layer's volume. On the first call this opens each layer image to count its
        /// pixels, and layers that fail add 0.
        /// </summary>
        public double GetVolumeOfModel()
        {
            Double vol = 0;
            for (int i = 0; i < _LayerList.Count(); i++)
            {
                vol += GetVolumeOfLayer(i);
            }
            return vol;
        }

        /// <summary>
        /// Multiplies the model volume in cm³ by DensityOfResin, which gives grams when the density
        /// is in g/cm³.
        /// </summary>
        public double GetAmountOfResin()
        {
            return GetVolumeOfModel() * DensityOfResin;
        }
    }
}
