// Stand-in for FirewallHelper (an outside helper that reads the Windows Firewall state through COM).
// Windows Firewall is not here: it reports the firewall as off.
public class FirewallHelper
{
    public static FirewallHelper Instance { get; } = new FirewallHelper();

    public bool IsFirewallEnabled { get { return false; } }
}
