/*
 * Global simulation settings and run counters, kept as mutable static fields that every class
 * reads; Main changes several of them between runs.
 */
namespace Project_1
{
    public class Cons
    {
        public static int NODEDISTANCE = 10;
        public static int COMMUNICATIONRANGE = 15;
        public static int INTEFERENCE = 15;
        public static int CHANNELSIZE = 4;
        /// <summary>
        /// Current slot: mainProgramLoop advances it, and Main resets it to 0 after each run.
        /// </summary>
        public static int TIMESLOT = 0;
        public static int NATUREDROPPACKETRATIO = 0;
        public static int TIMEENDPROGRAM = 100;
        public static int GRIDWIDTH = 3;
        public static int GRIDHEIGHT = 3;
        public static int PACKETID = 0;
        public static int DIVIDER = 0;
        public static double AVGLATANCY = 0;
        public static int GENERATEPACKETRATIO = 20;
        public static int LIFETIMEPACKET = 10;
        public static int NUMNODE = 9;
       

    }
}
