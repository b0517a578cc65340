/*
 * Abstract base for a port that sends commands and reads replies. Each public operation
 * (SendCommand, PostCommand, Get, Put) raises CommunicationStart, runs the matching protected Proc
 * method that a subclass implements, raises CommunicationEnd and returns the subclass's enStatus
 * unchanged. The receive buffer, the key table and the XON flag are static, so every instance and
 * subclass shares them. The emergency-stop flag belongs to each instance. IsEmergencyStop polls
 * the keyboard and latches that flag once Shift and Esc are held together.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace TelroNia
{
    abstract class CommPort
    {
        // 定数
        protected const int XON = 17;
        protected const int XOFF = 19;

        // 受信データ保存用
        protected static StringBuilder SaveBuff = new StringBuilder();

        // 文字コード
        protected static byte[] keytable = new byte[256];

        // XONフラグ
        protected static bool XONFlag = false;

        // 非常停止フラグ
        protected bool _EmergencyStop = false;


        // 抽象メソッド
        public abstract enStatus Open();
        public abstract enStatus Close();
        public abstract enStatus SendReady();
        protected abstract enStatus ProcSendCommand(string strCommand);
        protected abstract enStatus ProcPostCommand(out string strBuff);
        protected abstract enStatus ProcGet(int WaitFlag, out string szBuff);
        protected abstract enStatus ProcPut(byte cChar);

        // HIBYTE関数
        protected byte HIBYTE(Int16 Val)
        {
            // For 0x1234, HIBYTE gives 0x12 and LOBYTE gives 0x34. A negative value such as -1
            // still gives 0xFF from each, because the mask is applied after widening to int.
            return (Byte)((Val & 0xff00) >> 8);
        }

        // LOBYTE関数
        protected byte LOBYTE(Int16 Val)
        {
            return (Byte)(Val & 0x00ff);
        }

        // 非常停止
        public bool EmergencyStop
        {
            get
            {
                return _EmergencyStop;
            }
            set
            {
                _EmergencyStop = value;
            }
        }

        // 非常停止確認
        public bool IsEmergencyStop()
        {
            // Once the flag is true, the keys are no longer polled and it stays true; only the
            // EmergencyStop setter clears it.
            if (_EmergencyStop == false)
            {
                // シフトキーとESCキーを両方押した場合のみ非常停止にする
                short ShiftState;				// シフトキー状態格納用
                short EscState;					// ESCキー状態格納用

                ShiftState = UnsafeNativeMethods.GetAsyncKeyState(Keys.ShiftKey);
                EscState = UnsafeNativeMethods.GetAsyncKeyState(Keys.Escape);

                // Bit 0x8000 of GetAsyncKeyState means the key is down at the moment of the call.
                // Both keys must be held while this runs, and a press released before the poll is
                // missed.
                if ((ShiftState & 0x8000) != 0 && (EscState & 0x8000) != 0)
                {
                    _EmergencyStop = true;
                }
            }

            return _EmergencyStop;
        }

        // 外部公開用メソッド
        // Send(1コマンド送信及び改行追加)
        public enStatus SendCommand(String strCommand)
        {
            // Handlers run synchronously, before and after the subclass call. If the Proc method
            // throws, CommunicationEnd is not raised, so a start is not always followed by an end.
            // The other three operations follow the same pattern.
            if (CommunicationStart != null)
            {
                CommunicationStart(this, new EventArgs());
            }

            enStatus ret = ProcSendCommand(strCommand);

            if (CommunicationEnd != null)
            {
                CommunicationEnd(this, new EventArgs());
            }

            return ret;
        }

        // Post
        public enStatus PostCommand(out String strBuff)
        {
            if (CommunicationStart != null)
            {
                CommunicationStart(this, new EventArgs());
            }

            enStatus ret = ProcPostCommand(out strBuff);                  // PostCommand送信実行

            if (CommunicationEnd != null)
            {
                CommunicationEnd(this, new EventArgs());
            }

            return ret;
        }

        // Get 
        public enStatus Get(int WaitFlag, out String szBuff)
        {
            if (CommunicationStart != null)
            {
                CommunicationStart(this, new EventArgs());
            }

            enStatus ret = ProcGet(WaitFlag, out szBuff);

            if (CommunicationEnd != null)
            {
                CommunicationEnd(this, new EventArgs());
            }

            return ret;
        }

        // Put
        public enStatus Put(byte cChar)
        {
            if (CommunicationStart != null)
            {
                CommunicationStart(this, new EventArgs());
            }

            enStatus ret = ProcPut(cChar);

            if (CommunicationEnd != null)
            {
                CommunicationEnd(this, new EventArgs());
            }

            return ret;
        }

        // 通信開始と終了を検知するイベント
        internal event EventHandler CommunicationStart = null;
        internal event EventHandler CommunicationEnd = null;
    }
}
