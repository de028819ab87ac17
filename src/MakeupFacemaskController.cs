/// <summary>
/// The face mask popup of the canteen level's toolbar.
/// </summary>
public class MakeupFacemaskController : BasePopUp
{
}
