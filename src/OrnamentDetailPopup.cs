using Donuts;

public class OrnamentDetailPopup : FlatPopup<OrnamentDetailPopup>
{
}
