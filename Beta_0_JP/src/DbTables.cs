/*
 * Row type that SQLite maps to a table, pairing a Japanese syllable with English text and three
 * integer counters.
 */
using SQLite;

namespace Beta_0_JP
{
    public class DbTables
    {
        /// <summary>
        /// SQLite assigns Id on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string JapanSyllable { get; set; }
        public string EngSyllable { get; set; }
        public int TotalCount { get; set; }
        public int TrueCount { get; set; }
        public int FalseCount { get; set; }
    }

}
