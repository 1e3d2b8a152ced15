/*
 * Holds three integer fields, sid, lv and star_grade, as a plain value struct.
 */
namespace Coma.Utility
{
    using UnityEngine;

    public struct SimpleChar
    {
        public int sid;
        public int lv;
        public int star_grade;
    }
}
