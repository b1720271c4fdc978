/*
 * Supplies the allowed values for a keyword type by passing each request straight to the OnBaseApi
 * given at construction.
 */
using System.Collections.Generic;

namespace OnBaseAPI
{    
     /// <summary>
    /// Implements the IKeywordValueTableGenerator Interface.
    /// </summary>
    public class KeywordValueTableGenerator : IKeywordValueTableGenerator
    {
        private OnBaseApi onBaseApi;

        public KeywordValueTableGenerator(OnBaseApi api)
        {
            onBaseApi = api;
        }


        public List<string> GetKeywordValues(KeywordType keywordType)
        {
            return onBaseApi.GetKeywordValues(keywordType);
        }
    }
}
