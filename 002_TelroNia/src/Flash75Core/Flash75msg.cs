/*
 * Turns a message id into display text by formatting the id's number as a five-digit key after the
 * "Flash75-" prefix and looking that key up through MessageManager. The enum lists the ids in two
 * ranges: small numbers from 1 for one group of messages and numbers from 1001 for another.
 */
using System;
using TerminalProRes;

namespace Flash75Core
{
    class Flash75msg
    {
        internal static string Message(enMsg msgid)
        {
            // The "00000" format pads the id to five digits, so F75_ERR_FOLDER (3) becomes
            // "Flash75-00003" and CALIC_MSG_COMPLETE (1006) becomes "Flash75-01006".
            return MessageManager.GetMessage(String.Format("Flash75-{0:00000}", (int)msgid));
        }
        public enum enMsg
        {
            NONE = 0,
            F75_ERR_OPEN = 1,
            F75_ERR_PEELING = 2,
            F75_ERR_FOLDER = 3,
            F75_ERR_FILE = 4,
            F75_ERR_MODEL = 5,
            F75_ERR_SOFTLIMIT = 6,
            F75_MSG_COMPLETE = 7,
            F75_MSG_ABOUT = 8,
            F75_MSG_EJECT = 9,
            F75_MSG_MODEL = 10,
            F75_MSG_SELECT_PORT = 11,
            F75_MSG_SELECT_FOLDER = 12,
            F75_MSG_UNPLUG_CABLE = 13,
            F75_MSG_MOVE_HOME = 14,     //2014.01.12 add
            F75_MSG_CHANGE_PROCNAME = 15,     //2016.06.29 

            CALIC_MSG_WRITE_INFO = 1001,
            CALIC_MSG_OPEN_COMMANDFILE = 1002,
            CALIC_MSG_SAVEAS_LOGFILE = 1003,
            CALIC_MSG_OPEN_MACHINESETTING = 1004,
            CALIC_MSG_SAVEAS_MACHINESETTING = 1005,
            CALIC_MSG_COMPLETE = 1006,
            CALIC_MSG_NOT_CONNECT = 1007,
            CALIC_MSG_CONNECT = 1008,
            CALIC_MSG_DISCONNECT = 1009,
            
        }
    }


}
