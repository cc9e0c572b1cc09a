/*
 * Holds the latest friend state, merged from friend responses. UpdateFrom replaces only the fields
 * a response carries and keeps earlier values for null lists and a zero LIMIT.
 */
using BRARIVEL;

namespace BRARIVEL
{
	public class FriendData
	{
		
		
		public FriendData()
		{

		}
		
		public int LIMIT{ get; private set; }
		public BRARIVEL.Net.ResFriend.Friend[] LIST{ get; private set; }
		public BRARIVEL.Net.ResFriend.Recieve RECIEVE { get; private set; }
		public BRARIVEL.Net.ResFriend.Request REQUEST{ get; private set; }
		
		public BRARIVEL.Net.ResFriend.Friend[] CANDIDATE{ get; private set; }
		
		public void UpdateFrom(BRARIVEL.Net.ResFriend data)
		{
			// A zero LIMIT counts as absent, so LIMIT can never be set back to 0 this way.
			if(data.LIMIT != 0)
				LIMIT = data.LIMIT;
			if(data.LIST != null)
				LIST = data.LIST;
			if(data.RECIEVE != null)
				RECIEVE = data.RECIEVE;
			if(data.REQUEST != null)
				REQUEST = data.REQUEST;
			if(data.CANDIDATE != null)
				CANDIDATE = data.CANDIDATE;

		}
		
		
	}
}
