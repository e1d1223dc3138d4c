// Stand-in for UIEffects (Coffee.UIEffects): the shiny effect, a blank component.
using UnityEngine.EventSystems;

namespace Coffee.UIEffects
{
    public class UIShiny : UIBehaviour { }
}
