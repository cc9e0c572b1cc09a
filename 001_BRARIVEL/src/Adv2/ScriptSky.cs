/*
 * Switches the sky to the index in the first parameter, defaulting to 0, and ends in the same
 * call.
 */
namespace Adv2
{
    public class ScriptSky : ScriptBase
    {
        private enum EParam : int
        {
            eID,
        }

        public ScriptSky()
        {
        }

        //------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
            // スカイを切り替える
            int skyID = GetInt(data, (int)EParam.eID, 0);
            Manager.SetSkyByIndex(skyID);

            End();
        }
    }
}
