/*
 * Wraps one asynchronous SQLite connection that reads and updates two syllable tables, one for
 * Hiragana and one for Katakana. GetAllFromTablesAsync builds a single parameterized query from
 * the static id lists held by Hiragana and Katakana. The remaining methods update the counters of
 * one row by id. Every query method first writes its SQL text into the static result field, so
 * that field holds the last statement built by any instance.
 */
using SQLite;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;


namespace Beta_0_JP
{
    public class AsyncRepository
    {
        /// <summary>
        /// Created once in the constructor and used by every method.
        /// </summary>
        SQLiteAsyncConnection database;

        public int countUnion;
        /// <summary>
        /// Appended after each SELECT, then trimmed from the end of the finished query.
        /// </summary>
        public string union = " UNION ";

        /// <summary>
        /// Overwritten by each query method before it runs its statement.
        /// </summary>
        public static string result = ""; 
        public static string resultHiragana = "";
        public static string resultKatakana = "";

        public AsyncRepository(string databasePath)
        {
            database = new SQLiteAsyncConnection(databasePath);
        }

        public async Task CreateTable()
        {
            await database.CreateTableAsync<DbTables>();
        }

        public async Task<List<DbTables>> GetAllFromTablesHiragana()
        {
            return await database.QueryAsync<DbTables>("SELECT * FROM JapanAlphabetHiragana").ConfigureAwait(false);
        }

        public async Task<List<DbTables>> GetAllFromTablesKatakana()
        {
            return await database.QueryAsync<DbTables>("SELECT * FROM JapanAlphabetKatakana").ConfigureAwait(false);
        }

        public async Task<List<DbTables>> GetAllFromTablesAsync()
        {
            // Cleared so that text from an earlier call is not kept at the front of the new query.
            result = "";
            var args = new List<object>();

            if (Hiragana.listHiraganaAllSyllable.Count > 0)
            {
                // Emits one placeholder per id, so ids [3, 7] give "IN (?,?)". The Hiragana ids
                // are added to args before the Katakana ids, matching the order of the
                // placeholders.
                result += "SELECT * FROM " + "JapanAlphabetHiragana " + "WHERE Id IN (" + String.Join(",", Hiragana.listHiraganaAllSyllable.Select(s => "?")) + ")";
                args.AddRange(Hiragana.listHiraganaAllSyllable);
                result += union;
            }

            if (Katakana.listKatakanaAllSyllable.Count > 0)
            {              
                result += "SELECT * FROM " + "JapanAlphabetKatakana " + "WHERE Id IN (" + String.Join(",", Katakana.listKatakanaAllSyllable.Select(s => "?")) + ")";
                args.AddRange(Katakana.listKatakanaAllSyllable);
                result += union;
            }

            // With both lists filled, "A UNION B UNION " becomes "A UNION B". If both lists are
            // empty, result stays empty.
            if (result.EndsWith(union))
            {
                result = result.Remove(result.Length - union.Length);
            }

            return await database.QueryAsync<DbTables>(result, args.ToArray()).ConfigureAwait(false);
        }   

        /// <summary>
        /// Récupère la requête. +1 TotalCount et +1 TrueCount.
        /// </summary>
        public async Task<List<DbTables>> AddTrueHiragana(int id)
        {
            // Raises both counters in one statement, so TotalCount grows with every TrueCount
            // increment.
            result = "UPDATE JapanAlphabetHiragana SET TotalCount = TotalCount + 1, TrueCount = TrueCount + 1 WHERE id = ?";

            return await database.ExecuteScalarAsync<List<DbTables>>(result, id);
        }

        public async Task<List<DbTables>> AddTrueKatakana(int id)
        {
            // Same update as AddTrueHiragana, applied to the Katakana table.
            result = "UPDATE JapanAlphabetKatakana SET TotalCount = TotalCount + 1, TrueCount = TrueCount + 1 WHERE id = ?";

            return await database.ExecuteScalarAsync<List<DbTables>>(result, id);
        }

        /// <summary>
        /// Récupère la requête. +1 TotalCount et +1 FalseCount.
        /// </summary>
        public async Task<List<DbTables>> AddFalseHiragana(int id)
        {
            // The wrong-answer counterpart: TotalCount rises together with FalseCount.
            result = "UPDATE JapanAlphabetHiragana SET TotalCount = TotalCount + 1, FalseCount = FalseCount + 1 WHERE id = ?";

            return await database.ExecuteScalarAsync<List<DbTables>>(result, id);
        }

        public async Task<List<DbTables>> AddFalseKatakana(int id)
        {
            result = "UPDATE JapanAlphabetKatakana SET TotalCount = TotalCount + 1, FalseCount = FalseCount + 1 WHERE id = ?";

            return await database.ExecuteScalarAsync<List<DbTables>>(result, id);
        }

        public async Task<List<DbTables>> ResetSyllableHiragana(int id)
        {
            // Sets all three counters of the row back to zero.
            result = "UPDATE JapanAlphabetHiragana SET TotalCount = 0, TrueCount = 0, FalseCount = 0 " +
                "WHERE id = ?";

            return await database.ExecuteScalarAsync<List<DbTables>>(result, id);
        }

        public async Task<List<DbTables>> ResetSyllableKatakana(int id)
        {
            // Same reset as ResetSyllableHiragana, applied to the Katakana table.
            result = "UPDATE JapanAlphabetKatakana SET TotalCount = 0, TrueCount = 0, FalseCount = 0 " +
                "WHERE id = ?";

            return await database.ExecuteScalarAsync<List<DbTables>>(result, id);
        }
    }
}
