/*
 * Holds one push notification record as read from the database, before PushInfoGenerator turns it
 * into a queued PushNotification. Every property is set once by the internal constructor and has a
 * private setter, so a record does not change after it is created. CheckAndSignalPushinfos uses ID
 * to enqueue each record only once, and DBPushDataToPushNotif maps the texts, icons, links,
 * priority and delay onto the notification. ToString gives a multi-line dump for debug output.
 */
using System;

namespace NotificationSystem
{
    /// <summary>
    /// Data class for push notifications retrieved from database, not converted to queue push notifications yet,
    /// to so to make the differentiation clear.
    /// </summary>
    public class PushInfoData
    {
        /// <summary>
        /// ID is the key in the generator's signalled set, so a record with the same ID is not
        /// enqueued again until a click, close or pull-back removes it from that set.
        /// </summary>
        public ulong ID                     { get; private set; }
        public string InternalName          { get; private set; }
        public string InternalComment       { get; private set; }
        /// <summary>
        /// A null icon is turned into ulong.MaxValue cast to NotificationIconType when the
        /// notification image is set.
        /// </summary>
        public ulong? Ico1                  { get; private set; }
        public ulong? Ico2                  { get; private set; }
        /// <summary>
        /// Txt1 to Txt3 are joined with newlines into InfoString, and a null Txt2 or Txt3 is
        /// skipped together with its line break.
        /// </summary>
        public string Txt1                  { get; private set; }
        public string Txt2                  { get; private set; }
        public string Txt3                  { get; private set; }
        public string LnkTxt                { get; private set; }
        public Uri    Lnk                   { get; private set; }
        public string LnkInt                { get; private set; }
        /// <summary>
        /// Prio is cast to long for QueuePrio and Delay to int seconds; for example, Delay 30 gives
        /// a 30-second TimeSpan. If a cast throws, the value stays Int64.MaxValue or 0.
        /// </summary>
        public ulong Prio                   { get; private set; }
        public ulong Delay                  { get; private set; }

        internal PushInfoData(  ulong id, string intName, string intComment,
                                ulong? ico1, ulong? ico2,
                                string txt1, string txt2, string txt3,
                                string lnkTxt, Uri lnk, string lnkInt,
                                ulong prio, ulong delay )
        {
            ID = id;
            InternalName = intName;
            InternalComment = intComment;
            Ico1 = ico1;
            Ico2 = ico2;
            Txt1 = txt1;
            Txt2 = txt2;
            Txt3 = txt3;
            LnkTxt = lnkTxt;
            Lnk = lnk;
            LnkInt = lnkInt;
            Prio = prio;
            Delay = delay;
        }

        public override string ToString()
        {
            // Null references print as "<null>" so that every field still shows, while Prio and
            // Delay are value types and are printed directly.
            return String.Format(">\tID: {0}\n\tName: {1}\n\tComment: {2}\n\tIco1: {3}\n\tIco2: {4}\n\tTxt1: {5}\n\tTxt2: {6}\n\tTxt3: {7}\n\tLnkTxt: {8}\n\tLnk: {9}\n\tLnkInt: {10}\n\tPrio: {11}\n\tDelay: {12}",
                                    ID.ToString(),
                                    InternalName != null ?      InternalName : "<null>",
                                    InternalComment != null ?   InternalComment : "<null>",
                                    Ico1.HasValue ?             Ico1.ToString() : "<null>",
                                    Ico2.HasValue ?             Ico2.ToString() : "<null>",
                                    Txt1 != null ?              Txt1 : "<null>",
                                    Txt2 != null ?              Txt2 : "<null>",
                                    Txt3 != null ?              Txt3 : "<null>",
                                    LnkTxt != null ?            LnkTxt : "<null>",
                                    Lnk != null ?               Lnk.ToString() : "<null>",
                                    LnkInt != null ?            LnkInt : "<null>",
                                    Prio,
                                    Delay );
        }

    }
}
