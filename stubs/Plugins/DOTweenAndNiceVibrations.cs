// Stand-ins for DOTween (DG.Tweening) and NiceVibrations (MoreMountains.NiceVibrations): the game imports
// these namespaces but calls none of their members, so they hold nothing.
namespace DG.Tweening { }
namespace MoreMountains.NiceVibrations { }
