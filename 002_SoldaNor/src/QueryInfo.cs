using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SoldaNor
{
	[DefaultProperty("QueryName")]
    class QueryInfo : IComparable
	{
        public QueryType QueryType { get; set; }
		public String QueryName {get; set;}

		/// <summary>
		/// Default constructor for query Info
		/// </summary>
		internal QueryInfo()
		{
            QueryType = SoldaNor.QueryType.NORMAL;
            QueryName = String.Empty;
		}

        /// <summary>
        /// Constructor for Query info that takes the query type and query name and assigns it to the class
        /// </summary>
        /// <param name="QueryType"></param>
        /// <param name="QueryName"></param>
        internal QueryInfo(QueryType QueryType, string QueryName)
        {
            this.QueryType = QueryType;
            this.QueryName = QueryName;
        }

		/// <summary>
		/// Lets a plain string be used where a QueryInfo is expected; the string goes into the
		/// property named by DefaultProperty, here QueryName.
		/// </summary>
		public static implicit operator QueryInfo(String QueryName)
		{
			//  Get a type
			var type = new QueryInfo();

			//  Get the DefaultPropertyAttribute for the type
			var attributes = type.GetType().GetCustomAttributes(typeof(DefaultPropertyAttribute), false);
			Int32 count = attributes.Count();
			if (count == 0)
			{
				// Without the attribute the string is dropped and the result has an empty name and
				// NORMAL type.
				return type;
			}

			//  Get the actual attribute
			var attribute = (DefaultPropertyAttribute)attributes[0];

			//  Get the name of the attribute
			String name = attribute.Name;

			//  Get the property info for the class
			var prop = type.GetType().GetProperty(name);

			//  Set the property
			prop.SetValue(type, QueryName, null);
            
			return type;
		}

        /// <summary>
        /// Overridden ToString method to return the queryname
        /// </summary>
        /// <returns>The QueryName property</returns>
        public override string ToString()
		{
            return QueryName;
		}

		public int CompareTo( object obj)
		{
			// Any object that is not exactly a QueryInfo sorts after this one; a null argument
			// throws here.
			if(obj.GetType() != typeof(QueryInfo))
				return -1;

			// Uses culture-sensitive string comparison and throws if this QueryName is null.
			return QueryName.CompareTo((obj as QueryInfo).QueryName);
		}
	}
}
