namespace TA.Primer.MWC
{
    /// <summary>
    /// Player for link-label controls. The program holds none of its actions, so every action
    /// answers the command-not-available message, naming the action and this player.
    /// </summary>
    public class LinkLable : MWCAAPlayer
    {
        public override string PlayAction(bool IsPerformAction)
        {
            return string.Format(global::TA.Player.Properties.GlobalResources.CmdNotAvailableInCurrProduct, Action, GetType().Name);
        }
    }
}
