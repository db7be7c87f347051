namespace TA.Primer.MWC
{
    using System.Collections.Generic;
    using System.Collections;

    /// <summary>
    /// Turns a numeric accessibility role id into a readable role name.
    /// </summary>
    public class MSAARoles
    {

        /// <summary>
        /// Get role text
        /// </summary>
        /// <param name="roleId">role id</param>
        /// <returns>role text</returns>
        public static string GetRoleText(uint roleId)
        {
            // The table is rebuilt on every call, so each lookup allocates a fresh Hashtable with
            // 48 entries.
            Hashtable Roles = new Hashtable();
            Roles.Add("0", "Sound");

            Roles.Add("1", "System Tooltip");
            Roles.Add("2", "System Window");
            Roles.Add("3", "System Client");
            Roles.Add("4", "System Menu Popup");
            Roles.Add("5", "System Menu Item");
            Roles.Add("6", "System Application");
            Roles.Add("7", "System Document");
            Roles.Add("8", "System Pane");
            Roles.Add("9", "System Group");
            Roles.Add("10", "System Separator");
            Roles.Add("11", "System Static Text");
            Roles.Add("12", "System Text");
            // Key "13" is never added, so the ids run 0 to 12 and then 14 to 47.
            Roles.Add("14", "System Select Text");
            Roles.Add("15", "System Push Button");
            Roles.Add("16", "System Check Box");
            Roles.Add("17", "System Radio Button");
            Roles.Add("18", "System Button Menu");
            Roles.Add("19", "System Combo Box");
            Roles.Add("20", "System List");
            Roles.Add("21", "System List Item");
            Roles.Add("22", "System Link");
            Roles.Add("23", "System Table");
            Roles.Add("24", "System Cell");


            Roles.Add("25", "System Property Page");
            Roles.Add("26", "System Outline Item");
            Roles.Add("27", "System Page Tab List");
            Roles.Add("28", "System Page Tab");
            Roles.Add("29", "System Graphic");
            Roles.Add("30", "System State Bar");
            Roles.Add("31", "System Scroll Bar");
            Roles.Add("32", "System Grip");
            Roles.Add("33", "System Severity Alert");
            Roles.Add("34", "System Warning Alert");
            Roles.Add("35", "System Notification Alert");
            Roles.Add("36", "System MDI");
            Roles.Add("37", "System Cap");
            Roles.Add("38", "System Default Button");
            Roles.Add("39", "System Dial");
            Roles.Add("40", "System Date");
            Roles.Add("41", "System Help Balloon");
            Roles.Add("42", "System Hot Key Field");
            Roles.Add("43", "System Spin Button");
            Roles.Add("44", "System Tool Bar");
            Roles.Add("45", "System Out Line");
            Roles.Add("46", "System Options Button");

            // "OTHER" is returned for id 47 and as the fallback for ids with no entry.
            Roles.Add("47", "OTHER");
            // Keys are decimal strings, so the uint is formatted with ToString() to match. An id
            // with no entry, such as 13 or anything above 47, yields null from the Hashtable, and
            // takes the "OTHER" entry of id 47.
            return (Roles[(roleId).ToString()] ?? Roles["47"]).ToString();
        }

    }
}
