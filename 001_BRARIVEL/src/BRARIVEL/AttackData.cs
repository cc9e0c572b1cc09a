/*
 * Parses attack definition text into a list of cell offsets and the largest offset they reach.
 * Lines are split on CRLF and then on commas. Only cell lines change the result.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable
using BRARIVEL;
#pragma warning restore

namespace BRARIVEL
{
	public class AttackData
	{
		public int CN { get; private set; }
		public int Power { get; private set; }
		public int[] Elements { get; private set; }
		public List<SNodePos> RangeList { get; private set; }
		
		public int MaxRange { get; private set; }
		
		public AttackData(string scr)
		{
			Elements = new int[5];
			RangeList = new List<SNodePos>();

			string[] scr_spilited_line = scr.Trim().Split(new[] { "\r\n" }, System.StringSplitOptions.None);

			foreach(var line_data in scr_spilited_line)
			{
				string[] data = line_data.Split(',');

				switch(data[0])
				{
					case "攻撃マス":
					{
						int column = Util.GetIntToString(data[1]);
						int row = Util.GetIntToString(data[2]);
						RangeList.Add(new SNodePos(column, row));

						// MaxRange is the larger absolute value of column and row across all
						// cells; cells (-2,1) and (1,3) give 3.
						MaxRange = Mathf.Max(MaxRange, Mathf.Abs(column));
						MaxRange = Mathf.Max(MaxRange, Mathf.Abs(row));
						
						break;
					}
					case "効果音" :
					{
						break;
					}
				}
			}
		}
	}
}
