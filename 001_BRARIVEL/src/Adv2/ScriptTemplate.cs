/*
 * Empty skeleton of a script command with the four hooks a command overrides: Init with the
 * parameters and skip flag, the per-frame Update, Skip, and End, which here only calls base.End.
 */
namespace Adv2
{
    public class ScriptTemplate : ScriptBase
    {

        public ScriptTemplate()
        {
        }

        //--------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
        }

        //--------------------------------------------------------------------------------------
        protected override void Update()
        {
        }

        //--------------------------------------------------------------------------------------
        public override void Skip()
        {
        }

        //--------------------------------------------------------------------------------------
        protected override void End()
        {
            base.End();
        }
    }
}
