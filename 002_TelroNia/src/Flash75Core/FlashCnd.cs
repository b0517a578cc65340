/*
 * Holds four integer constants numbered 0 to 3 and string fields that name a condition file and
 * its section names.
 */
using System;

namespace Flash75Core
{
    class FlashCnd
    {
        public const Int32 CND_ART_L = 0;
        public const Int32 CND_ART_F = 1;
        public const Int32 CND_ART_R = 2;
        public const Int32 CND_ART_O = 3;

        /// <summary>
        /// These are instance fields rather than constants, so each FlashCnd object carries its own
        /// copy and a caller can change it.
        /// </summary>
        public String CND_FILE_NAME = "DrawCond.CND";
        public String SECTION_RAND = "Rand";
        public String SECTION_ART = "ArtWork";
        public String SECTION_HOLE = "Hole";
        public String SECTION_RINK = "Outline";
        public String SECTION_HACH = "Hatting";
        public String SECTION_GAI = "OutwardForm";
    }
}
