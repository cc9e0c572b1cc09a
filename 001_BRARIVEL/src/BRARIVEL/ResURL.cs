/*
 * Turns the LIST object of a URL response into a dictionary from string to string. GetURL looks a
 * key up and returns an empty string when the key is unknown.
 */
using System;
using System.Collections.Generic;

using LitJson;

namespace BRARIVEL { 
namespace Net {

	public class ResUrl : ResponseBase
    {
		public Dictionary<string,string> m_URLs = new Dictionary<string, string>();


        public ResUrl () : base(){}

        public string GetURL(string key)
        {
            if(m_URLs.ContainsKey(key))
            {
                return m_URLs[key];
            }

            return String.Empty;
        }

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			// 作り直す

			var resultObject = new ResUrl();
			var jsonObject = JsonMapper.ToObject( json );
			// Each LIST entry is stored through Convert.ToString, so a numeric value is kept as
			// its text form.
			foreach(System.Collections.DictionaryEntry entry in (System.Collections.IDictionary)jsonObject["LIST"]){
				resultObject.m_URLs[Convert.ToString(entry.Key)] = Convert.ToString(entry.Value);
			}
			return resultObject;
		}
		#endregion


	}
}
}
