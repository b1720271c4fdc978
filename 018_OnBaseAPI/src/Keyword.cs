/*
 * Represents one keyword value of a given KeywordType, plus the relation and operator used when it
 * takes part in a query. The two-argument constructor defaults to And and Equal, and the type
 * cannot change after construction.
 */
using System;
using System.Collections.Generic;

namespace OnBaseAPI
{
	public class Keyword
	{
		public Keyword()
		{
		}
		
		public Keyword(KeywordType keywordType, string keywordValue)
		{
			Value = keywordValue;
			Type = keywordType;
			Relation = KeywordRelation.And;
			Operator = KeywordOperator.Equal;
		}
         
		public Keyword(KeywordType kt, string value, KeywordRelation relation,  KeywordOperator keyOperator)
		{
			Value = value;
			Type = kt;
			Relation = relation;
			Operator = keyOperator;
		}

        public KeywordType Type { get; private set; }
        public string Value { get; set; }
        public KeywordRelation Relation { get; set; }
        public KeywordOperator Operator { get; set; }
	}

	public class KeywordList : List<Keyword>{};
}
