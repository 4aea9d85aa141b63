/*
 * Connects a native playback engine to managed code in both directions. DirectEngineApiBackApi
 * holds static callback targets whose parameter lists match the delegate types declared beside
 * them. Each converts native arguments (UTF-16 string pointers, raw ints and packed flags) into
 * managed values such as GraphID and passes them to the static Owner. The two UI recording
 * callbacks are the exception and go to UiRecoringStreamsManager instead. DirectEngineAPIConvert
 * provides the pointer-to-string conversions. EmptyDirectEngineAPI implements the engine platform
 * API with nothing behind it and returns fixed results.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CPC.Engines;
using CPC.Engines.ProgEngine;
using BaseEngine;
using BaseTypes;

namespace EngineWrapper.ProgEngine
{
    internal class DirectEngineAPIConvert
    {
        /// <summary>
        /// Reads a zero-terminated UTF-16 string. A zero pointer gives an empty string, not null,
        /// so callers that need null for "absent" test the pointer themselves first.
        /// </summary>
        internal static string MyPtrToString(IntPtr handle)
        {
            if (handle != System.IntPtr.Zero)
            {
                return Marshal.PtrToStringUni(handle);
            }
            return "";
        }

        /// <summary>
        /// Same zero-pointer rule as MyPtrToString, but the native text is decoded as UTF-8.
        /// </summary>
        internal static unsafe string MyPtrToStringUTF(IntPtr handle)
        {
            if (handle != System.IntPtr.Zero)
            {
                return MarshalNativeUtf8ToManagedString((byte*)handle);
            }

            return string.Empty;
        }

        private static unsafe string MarshalNativeUtf8ToManagedString(IntPtr pStringUtf8)
        {
            return MarshalNativeUtf8ToManagedString((byte*)pStringUtf8);
        }

        private static unsafe string MarshalNativeUtf8ToManagedString(byte* pStringUtf8)
        {
            int length = 0;
            // Counts bytes up to the terminating zero to get the length. The buffer must be
            // zero-terminated, or the scan runs past its end.
            while (pStringUtf8[length] != 0)
            {
                ++length;
            }

            // Decodes exactly the counted bytes, so the terminator is not part of the result:
            // bytes 'A','B',0 give length 2 and "AB".
            return System.Text.Encoding.UTF8.GetString(pStringUtf8, length);
        }
    }

    public class DirectEngineApiBackApi
    {
        /// <summary>
        /// Native callback signatures. Strings arrive as IntPtr, and booleans and enums often
        /// arrive as plain ints that the matching static methods below convert.
        /// </summary>
        public delegate void OnAfterScanTransponderHandler(int signal_locked);
        public delegate void OnVideoSizeHandler(int graphid, int w, int h, int ratioX, int ratioY);
        public delegate void OnGraphEventHandler(int eventID, int graphID, ulong param);
        public delegate void OnChangeTunerStateHandler(int graphID, int state, int bufferLevel, int peers);
        public delegate void OnNotSupportedChannelHandler(IntPtr url, IntPtr type, int operation, bool permanent);
        public delegate void OnMediaPropertiesHandler(int graphID, IntPtr mtHandle);
        public delegate void OnAddEpgEventHandler(int sid, UInt64 TransponderID, uint devID, int tid, int nid, int content, Int64 utcTime, int duration, IntPtr text);
        public delegate void OnTextSubtitlesHandler(int graphID, int charsPerLine, IntPtr line3);
        public delegate void OnBitmapSubtitlesHandler(int graphID, IntPtr bmp, int dataSize, bool ext, bool last, float left, float top, float right, float bottom, int displayWidth, int displayHeight);
        public delegate void OnUpdateDynamicUrlHandler(int graphID, IntPtr line);
        public delegate void OnUpdateRecordStateHandler(int graphid, int recordID, IntPtr fnameOrNull, int state, int finalAction);
        public delegate void OnPlaybackFinishedHandler(int graphid, int framesOrMinus, int durationMS, int scale100ms);
        public delegate void OnOnUiCommandHandler(int cmd, uint uiParam, IntPtr data);
        public delegate void OnRemoteControlKeyHandler(IntPtr key);
        public delegate void OnChannelTextInfoHandler(
          IntPtr channel, IntPtr name, IntPtr genre, IntPtr website, IntPtr desr,
          int flags, int bitrate,
          Int64 contentSize, Int64 durationMS, int graphID);
        public delegate void OnMPOpenUrlHandler(int graphID, int setChID, IntPtr line);
        public delegate void OnChangePlaybackModeHandler(int graphID, int setChID, int mode);
        public delegate void UiCallHandler(bool async);
        public delegate void OnMosaicImageHandler(int result, IntPtr strChID, IntPtr hBmp);
        public delegate void OnRequestRecreateOfSurfaceHandler(int grID);
        public delegate void OnOnChangeSpdifOverPcmModeHandler(bool spdif);
        public delegate bool OnUiRecordStartStopHandler(int recordID, IntPtr fnameOrNull, IntPtr mine);
        public delegate int OnUiRecordTrafficHandler(int recordID, IntPtr data, int size);

        /// <summary>
        /// Receives every forwarded event except UI recording. The callbacks use it without a null
        /// check, so it must be assigned before the engine can raise any of them.
        /// </summary>
        public static IDirectEngineApiBackApiOwner Owner = null;

        public static void OnVideoSize(int graphid, int w, int h, int ratioX, int ratioY)
        {
            Owner.OnVideoSize(graphid, w, h, ratioX, ratioY);
        }

        public static void OnGraphEvent(int eventID, int graphID, ulong param)
        {
            Owner.OnGraphEvent(eventID, graphID, param);
        }

        public static void OnChangeTunerState(int graphID, int state, int bufferLevel, int peers)
        {
            // Here the raw graph number is wrapped in GraphID, while OnVideoSize and OnGraphEvent
            // pass the plain int through.
            Owner.OnChangeTunerState(new GraphID(graphID), state, bufferLevel, peers);
        }

        public static void OnNotSupportedChannel(IntPtr url, IntPtr type, int operation, bool permanent)
        {
            // Zero pointers reach the owner as empty strings, through MyPtrToString.
            Owner.OnNotSupportedChannel(
              DirectEngineAPIConvert.MyPtrToString(url)
              , DirectEngineAPIConvert.MyPtrToString(type)
              , operation, permanent
            );
        }
 
        public static void OnMediaProperties(int graphID, IntPtr mtHandle)
        {
            string url = null;
            // The explicit pointer test makes a missing value arrive as null rather than the empty
            // string MyPtrToString would return. OnUpdateDynamicUrl and OnMPOpenUrl follow the
            // same pattern.
            if (mtHandle != System.IntPtr.Zero)
            {
                url = DirectEngineAPIConvert.MyPtrToString(mtHandle);
            }

            Owner.OnMediaProperties(new GraphID(graphID), url);
        }

        public static void OnAddEpgEvent(int sid, UInt64 TransponderID, uint devID, int tid, int nid, int content, Int64 utcTime, int duration, IntPtr text)
        {
            Owner.OnAddEpgEvent(sid, TransponderID, devID, tid, nid, content, utcTime, duration, DirectEngineAPIConvert.MyPtrToString(text));
        }

        public static void OnAfterScanTransponder(int signal_locked)
        {
            // Any non-zero value counts as locked, not just 1.
            Owner.OnAfterScanTransponder(signal_locked != 0);
        }

        public static void OnUpdateRecordState(
          int graphid, int recordID, IntPtr fnameOrNull, int state,
          int finalAction)
        {
            // The graph and record numbers are combined into one RecordProcessID. The state and
            // final-action ints are cast straight to their enums with no range check, so unknown
            // numbers pass through as unnamed enum values.
            Owner.OnUpdateRecordState(
              new RecordProcessID(new GraphID(graphid), recordID),
              fnameOrNull != System.IntPtr.Zero ? DirectEngineAPIConvert.MyPtrToString(fnameOrNull) : null,
              (ERecordUpdateType)state, (CPC.Scheduler.ESchedulerCommand)finalAction);
        }

        public static void OnTextSubtitles(int graphID, int charsPerLine, IntPtr line3)
        {
            // Exceptions from the owner are swallowed here, so subtitle errors never travel back
            // into the native caller. No other callback in this class catches.
            try
            {
                Owner.OnTextSubtitles(new GraphID(graphID), charsPerLine, line3 != System.IntPtr.Zero ? DirectEngineAPIConvert.MyPtrToString(line3) : null);
            }
            catch
            {
            }
        }

        public static void OnBitmapSubtitles(
          int graphID,
          IntPtr bmp, int dataSize,
          bool ext, bool last,
          float left, float top, float right, float bottom,
          int displayWidth, int displayHeight)
        {
            // A zero bitmap pointer is forwarded with null in place of a parameter object, and
            // nothing is freed.
            if (bmp == System.IntPtr.Zero)
            {
                Owner.OnBitmapSubtitles(new GraphID(graphID), null);
            }
            else
            {
                BitmapSubtitlesParams p = new BitmapSubtitlesParams();
                p.NativeBitmap = bmp;
                p.DataSize = dataSize;
                p.ext = ext;
                p.last = last;
                p.Left = left;
                p.Top = top;
                p.Right = right;
                p.Bottom = bottom;
                p.DisplayWidth = displayWidth;
                p.DisplayHeight = displayHeight;
                // The owner sees the native bitmap only during this call. It is freed right
                // afterwards and NativeBitmap is cleared, so the owner must copy any pixel data it
                // needs before returning.
                Owner.OnBitmapSubtitles(new GraphID(graphID), p);
                DirectEngineAPI.FreeBitmap(bmp);
                p.NativeBitmap = null;
            }
        }

        public static void OnUpdateDynamicUrl(int graphID, IntPtr l3)
        {
            string url = null;
            if (l3 != System.IntPtr.Zero)
            {
                url = DirectEngineAPIConvert.MyPtrToString(l3);
            }

            Owner.OnUpdateDynamicUrl(new GraphID(graphID), url);
        }

        public static void OnPlaybackFinished(
          int graphid,
          int framesOrMinus,
          int durationMS,
          int scale100ms)
        {
            // The three numbers are passed on unchanged; no scaling or sign handling happens here.
            Owner.OnPlaybackFinished(new GraphID(graphid),
              framesOrMinus, durationMS, scale100ms);
        }

        public static void OnOnUiCommand(int cmd, uint uiParam, IntPtr data)
        {
            // The data is read as UTF-16 and arrives as an empty string when the pointer is zero.
            Owner.OnOnUiCommand(cmd, uiParam, DirectEngineAPIConvert.MyPtrToString(data));
        }

        public static void OnRemoteControlKey(IntPtr key)
        {
            // Decodes inline, with the same zero-pointer rule as MyPtrToString.
            string s = key != System.IntPtr.Zero ? Marshal.PtrToStringUni(key) : "";
            Owner.OnRemoteControlKey(s);
        }

        public static void OnChannelTextInfo(
          IntPtr channel, IntPtr name, IntPtr genre, IntPtr website, IntPtr desr,
          int flags, int bitrate,
          Int64 contentSize, Int64 durationMS, int graphID)
        {
            ChannelTextInfo chInfo = new ChannelTextInfo();

            // The flags int packs two presence values and five booleans. Bits 0-1 hold audio
            // presence and bits 7-8 hold video presence, each stored minus one so that 0 becomes
            // -1. Bits 2 to 6 are single booleans. Example: flags 0x185 gives audio 1-1=0 and
            // video 3-1=2, and of the booleans only the first-mark flag is set.
            chInfo.m_AudioPresentOrMinus = ((flags) & 0x03) - 1;
            chInfo.m_bFirstMarkOnChannel = (flags & 0x04) != 0;
            chInfo.m_bIsHtmlLink = (flags & 0x08) != 0;
            chInfo.m_bIsTsTransport = (flags & 0x10) != 0;
            chInfo.m_bNotHttpRedirect = (flags & 0x20) != 0;
            chInfo.m_bTimeShiftOverNetModule = (flags & 0x40) != 0;
            chInfo.m_VideoPresentOrMinus = ((flags & 0x180) >> 7) - 1;
            chInfo.m_BitrateBPS = bitrate;
            // durationMS is in milliseconds, so 90000 becomes a TimeSpan of 1.5 minutes.
            chInfo.m_ContectDuration = TimeSpan.FromMilliseconds(durationMS);
            chInfo.m_ContectSize = contentSize;

            chInfo.m_GraphID = new GraphID(graphID);
            // The channel object is left null. The channel text goes to the owner as a separate
            // argument and is null when its pointer is zero, while the descriptive text fields
            // default to empty strings.
            chInfo.m_Channel0 = null;
            chInfo.m_Name = (name != System.IntPtr.Zero) ? DirectEngineAPIConvert.MyPtrToString(name) : "";
            chInfo.m_Genre = (genre != System.IntPtr.Zero) ? DirectEngineAPIConvert.MyPtrToString(genre) : "";
            chInfo.m_WebSite = (website != System.IntPtr.Zero) ? DirectEngineAPIConvert.MyPtrToString(website) : "";
            chInfo.m_Description = (desr != System.IntPtr.Zero) ? DirectEngineAPIConvert.MyPtrToString(desr) : "";
            Owner.OnChannelTextInfo(chInfo, channel != System.IntPtr.Zero ? DirectEngineAPIConvert.MyPtrToString(channel) : null);
        }

        public static void OnMPOpenUrl(int graphID, int setChID, IntPtr hurl)
        {
            string url = null;
            if (hurl != System.IntPtr.Zero)
            {
                url = DirectEngineAPIConvert.MyPtrToString(hurl);
            }

            Owner.OnMPOpenUrl(new GraphID(graphID), setChID, url);
        }

        public static void OnChangePlaybackMode(int graphID, int setChID, int mode)
        {
            // setChID and mode are passed through as ints. Only the graph number is wrapped.
            Owner.OnChangePlaybackMode(new GraphID(graphID), setChID, mode);
        }

        public static void UiCall(bool async)
        {
            // The async flag is forwarded unchanged, and the owner decides how to run the UI call.
            Owner.UiCall(async);
        }

        public static void OnMosaicImage(int result, IntPtr strChID, IntPtr hBmp)
        {
            // The result int is cast to Mosaic.EResult with no range check. The bitmap handle is
            // passed on unchanged, and unlike OnBitmapSubtitles this method does not free it.
            Owner.OnMosaicImage((Mosaic.EResult)result, DirectEngineAPIConvert.MyPtrToString(strChID), hBmp);
        }
        public static void OnRequestRecreateOfSurface(int grID)
        {
            Owner.OnRequestRecreateOfSurface(new GraphID(grID));
        }
        public static void OnOnChangeSpdifOverPcmMode(bool spdif)
        {
            Owner.OnOnChangeSpdifOverPcmMode(spdif);
        }
        public static bool OnUiRecordStartStop(int recordID, IntPtr fnameOrNull, IntPtr mine)
        {
            // A zero file name means stop: StopRecording is called and true is returned whatever
            // happens. Otherwise the file name and the string from the third pointer start a
            // recording, and the manager's result is returned to the engine.
            if (fnameOrNull == System.IntPtr.Zero)
            {
                UiRecoringStreamsManager.StopRecording(recordID);
                return true;
            }
            else
            {
                return UiRecoringStreamsManager.StartRecording(
                  recordID, DirectEngineAPIConvert.MyPtrToString(fnameOrNull), 
                  DirectEngineAPIConvert.MyPtrToString(mine));
            }
        }
        public static int OnUiRecordTraffic(int recordID, IntPtr dataIntPtr, int size)
        {
            // Copies size bytes from native memory into a new managed array before passing them
            // on, so the manager never holds the native buffer. The pointer must be valid for size
            // bytes, and a size of zero gives an empty array.
            byte[] data = new byte[size];
            Marshal.Copy(dataIntPtr, data, 0, size);
            return UiRecoringStreamsManager.ReceiveTRaffic(recordID, data);
        }
    }

    /// <summary>
    /// Engine API implementation with no engine behind it: every member does nothing and returns a
    /// fixed value. Most boolean operations report success. Strings come back empty or null,
    /// handles are IntPtr.Zero and numeric queries give 0. Code that checks results therefore sees
    /// most calls as successful no-ops.
    /// </summary>
    public class EmptyDirectEngineAPI : IEnginePlatformApi
    {
        public override void EnAPI_EnableLog(string logPath, int loglevel)
        {
        }

        public override bool EnAPI_Preinit(bool bNoGraphMode, string configPath,
           bool bRestartApplication, bool bEnableCrashReport, bool bServiceMode,
          int customMode, string customParams, bool isProgDVB, bool asyncThreadMode)
        {
            return true;
        }

        public override bool EnAPI_Start()
        {
            return true;
        }

        public override bool EnAPI_UnregistrationBackApi()
        {
            return true;
        }

        public override void EnAPI_UiCommandResult(int cmd, string s)
        {
        }

        public override string GetAboutEngineInfo()
        {
            return null;
        }

        public override void EnAPI_Stop()
        {
        }

        public override void EnAPI_Engine_OnAppState(EApplicationState state)
        {
        }

        public override void EnAPI_UIThreadCall()
        {
        }

        public override IntPtr EnAPI_Graph_SetSurfaceOrParentWnd(GraphID id, MySurfaceWrapper v, string debugStr)
        {
            return System.IntPtr.Zero;
        }

        public override void EnAPI_Graph_Video_MoveWindow(GraphID id, int x, int y, int w, int h, bool needToForeground)
        {
        }

        public override void EnAPI_SetDisplaySize(int w, int h)
        {
        }

        public override GraphID EnAPI_SetChannel(GraphID graphID, string chParams, string provParams, string extFields, long utcStartTime, ESetChildChannelMode setmode, int forcePlaybackMode, int IDOfSetChannelOperation, out bool isChannelChanged)
        {
            // The out parameter must be assigned. False together with GraphID.Invalid() tells the
            // caller no channel was set.
            isChannelChanged = false;
            return GraphID.Invalid();
        }

        public override bool EnAPI_PlaybackFile(string fname, bool isTes, TimeSpan startTimet)
        {
            return true;
        }

        public override TimeSpan EnAPI_SetTransponder(string trInfo, string provParams, string EpgChannel)
        {
            return TimeSpan.Zero;
        }

        public override bool EnAPI_SetSubtitles(bool en, int pid, bool isTeletext)
        {
            return true;
        }

        public override bool EnAPI_SetAudioPid(GraphID graphID, int type, int pid)
        {
            return true;
        }

        public override string EnAPI_Graph_GetChannel(GraphID graphID)
        {
            return null;
        }

        public override string EnAPI_Graph_GetSubChannels(int graphID)
        {
            return "";
        }

        public override void EnAPI_StopChannel(GraphID graphID)
        {
        }

        public override bool EnAPI_Graph_Pause(GraphID graphID)
        {
            return true;
        }

        /// <summary>
        /// Reports every graph as paused, in line with Pause reporting success.
        /// </summary>
        public override bool EnAPI_Graph_IsPaused(GraphID graphID)
        {
            return true;
        }

        public override string EnAPI_Graph_CreateScreenShot(GraphID graphID, string fname)
        {
            return "";
        }

        public override IntPtr EnAPI_Graph_GetTimeshiftIconUtc(DateTime st)
        {
            return System.IntPtr.Zero;
        }

        public override void EnAPI_Graph_UpdatePmtAgain(GraphID graphID)
        {
        }

        public override bool EnAPI_Graph_SetECMPid(GraphID graphID, int pid)
        {
            return true;
        }

        public override bool EnAPI_SetSyncRecordMode(bool en)
        {
            return true;
        }

        public override string EnAPI_GetMemoryReport()
        {
            return "";
        }

        public override string EnAPI_ThGetAllState(ref string criticalMessage)
        {
            return "";
        }

        public override GraphPlaybackInfo EnAPI_ThGetAllState2(ref string criticalMessage)
        {
            // Returns new default objects rather than null, so callers get an object to read.
            return new GraphPlaybackInfo();
        }

        public override TimeShiftStatus GetTimeShiftState()
        {
            return new TimeShiftStatus();
        }

        public override string GetErrorMessageText()
        {
            return null;
        }

        public override string EnAPI_ThGetState(uint graphIDOrDeviceID, EStateMode sm)
        {
            return "";
        }

        public override void EnAPI_SetNetworkConnectionStatusFromUI(BaseTypes.DeviceID devID, ENetworkConnectionStatus status)
        {
        }

        public override bool EnAPI_Graph_ChangePosition(GraphID graphID, int seconds, bool isOffset, int generation)
        {
            return true;
        }

        public override void EnAPI_MediaPlayerPlusPlayState(int bufferingOrMinusForPlay)
        {
        }

        public override string EnAPI_Record_ThStart(GraphID graphID, string filename, bool isManual, int durationSecondsOrMinus, int finishAction, bool useUiReceiver)
        {
            return "";
        }

        public override void EnAPI_Record_ThStop(GraphID graphID, int recordID)
        {
        }

        public override string EnAPI_Record_GetPossibility(GraphID graphID)
        {
            return "";
        }

        public override string EnAPI_Record_GetState(GraphID graphID, int recordID)
        {
            return "";
        }

        public override bool EnAPI_Record_SetClipParameters(RecordProcessID id, string fname, DateTime endTime, int finishaction)
        {
            return true;
        }

        public override string EnAPI_Devices_GetList(EModuleListType listtype)
        {
            return "";
        }

        public override bool EnAPI_Devices_StartDevices(string devices)
        {
            return true;
        }

        public override bool EnAPI_Devices_ShowDialog(IntPtr wndOr0, BaseTypes.DeviceID devID)
        {
            return true;
        }

        public override string EnAPI_Devices_GetMisInfo(BaseTypes.DeviceID devID)
        {
            return "";
        }

        public override int EnApi_Device_StaticCheckAttributes(BaseTypes.DeviceID dev, DeviceInfo.EAttributes attr)
        {
            // No attribute is ever reported as present.
            return 0;
        }

        public override bool EnApi_Device_Diseq_DoCommand(BaseTypes.DeviceID devid, EDiseq12PositionerCmd cmd, int param)
        {
            return true;
        }

        public override bool EnApi_Device_PlaytimeParser_PatParserScanNewChannels(BaseTypes.DeviceID devid, Dictionary<int, int> list)
        {
            return true;
        }

        public override IntPtr EnAPI_SendWmMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            return System.IntPtr.Zero;
        }

        public override bool Module_ShowDialog(IntPtr wndOr0, EModuleListType type, string id, GraphID graphID)
        {
            return true;
        }

        public override bool Module_Set(EModuleListType type, string id)
        {
            return true;
        }

        public override bool Module_Set(EModuleListType type, List<ModuleInfo> list)
        {
            return true;
        }

        public override void EnAPI_SetVolume_loc(int v)
        {
        }

        public override string EnAPI_ThMediaProperties(GraphID graphID)
        {
            return "";
        }

        public override void EnAPI_AP_SetSettings(bool enabled, bool equalizerEnabled, int agcPeriudMS, bool agcFirstPeriud)
        {
        }

        public override bool EnAPI_AP_Equalizer_SetBands(int master, int b0, int b1, int b2, int b3, int b4, int b5, int b6, int b7, int b8, int b9)
        {
            return true;
        }

        public override EAPState EnAPI_AP_IsPressent()
        {
            // Reports audio processing as not enabled, so the equalizer and spectrum calls below
            // take effect nowhere even though they return success.
            return EAPState.AP_not_enabled;
        }

        public override bool EnAPI_AP_Specter_Enable(bool en)
        {
            return true;
        }

        public override string EnAPI_AP_Specter_GetValues(int count, int max)
        {
            return "";
        }

        public override bool EnAPI_SetSettings(string rec, string av, string dvb, string ts, string other, string lng)
        {
            return true;
        }

        public override void EnAPI_SetCodecs(int posibility, string codecs, bool bRemuxForOpenMAX, bool bSavePictureFromPreviousChannel)
        {
        }

        public override string EnAPI_EnumCodecs(string type)
        {
            return "";
        }

        public override EVideoRenderCaps EnAPI_Video_GetRenderSupportedCaps(string renderIDor0)
        {
            // No render or codec capabilities are advertised here or in EnAPI_GetEngineCodecsCaps.
            return EVideoRenderCaps.None;
        }

        public override void EnAPI_Video_SetParam(GraphID graphid, EVideoParamID paramID, int value)
        {
        }

        public override int EnAPI_Video_GetParam(GraphID graphid, EVideoParamID paramID)
        {
            return 0;
        }

        public override bool EnAPI_ShowCodecProperties(IntPtr wndHandleOrNull, bool graph, string caption, string id)
        {
            return true;
        }

        public override EEngineCodecsCaps EnAPI_GetEngineCodecsCaps()
        {
            return EEngineCodecsCaps.None;
        }

        public override bool EnAPI_Graph_Select(GraphID graphID)
        {
            return true;
        }

        public override bool EnAPI_Graph_Close(GraphID graphID)
        {
            // Unlike most operations here, closing a graph reports failure; so does hardware blind
            // search below.
            return false;
        }

        public override string EnAPI_GraphsGetList()
        {
            return "";
        }

        public override void EnAPI_Graph_SetObject(GraphID graphid, EObjectType objectType, IntPtr v)
        {
        }

        public override IntPtr EnAPI_Graph_GetObject(GraphID graphid, EObjectType objectType)
        {
            return System.IntPtr.Zero;
        }

        public override bool EnAPI_Scanner_Create(string providerParams, EScannerMode searchMode)
        {
            return true;
        }

        public override void EnAPI_Scanner_Destroy()
        {
        }

        public override bool EnAPI_Scanner_ScanTransponder(TransponderInfo tr)
        {
            return true;
        }

        public override string EnAPI_Scanner_GetChannels(int fromIndex)
        {
            return "";
        }

        public override string EnAPI_Scanner_GetDeliverySystemInfo()
        {
            return "";
        }

        public override bool EnAPI_Scanner_DoAbort()
        {
            return true;
        }

        public override string EnAPI_Scanner_UpdateChannel(string oldChannel)
        {
            return "";
        }

        public override bool EnAPI_Scanner_HardwareBlindSearch(string provParam, string stepParams)
        {
            return false;
        }

        public override bool EnAPI_Teletext_SetSettings(bool enableParser, int codepage)
        {
            return true;
        }

        public override string EnAPI_Teletext_GetPage(int page, int subpage)
        {
            return "";
        }

        public override string EnAPI_Teletext_GetPagesAccessMask()
        {
            return "";
        }

        public override string EnAPI_Teletext_GetSubPagesAccessMask(int pagenum)
        {
            return "";
        }

        public override string EnAPI_Teletext_GetState(long numberofupdate)
        {
            return "";
        }

        public override bool EnAPI_CIMenuCommand(ECIMenuCmd cmd, int slot, int answer_imenu, string answer_string)
        {
            return true;
        }

        public override bool EnApi_MosaicRequest(int width, int height, int ChannelsCount, string channels)
        {
            return true;
        }

        public virtual int Reg_Set(CPC.Engines.ProgEngine.IEnginePlatformApi.ECPDialogs dialogID, string data)
        {
            // Returns -1 for every dialog and data value.
            return -1;
        }

        public override string Dialogs_Get(ECPDialogs dialogID, BaseTypes.DeviceID devID)
        {
            return null;
        }

        public override EDialogResult Dialogs_Set(ECPDialogs dialogID, BaseTypes.DeviceID devID, string data)
        {
            // Every dialog set reports Cancel and every dialog get returns null, so no dialog data
            // is ever produced.
            return EDialogResult.Cancel;
        }

        public override void CPP_SaveText(string fname, string text, bool isAppnedOrNew)
        {
        }

        public override string CPP_GetMAC()
        {
            return "";
        }

        public override bool IsPossible()
        {
            // Reports this API as usable even though no call does anything.
            return true;
        }
    }
}
