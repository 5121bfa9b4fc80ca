// Stands in for the namespaces that src/ imports but uses nothing of; a namespace needs one type to exist.
// imported by Header.cs and CatStatusWindow.cs
namespace ZDatabase { internal class NamespaceMarker { } }
// imported by CatStatusWindow.cs
namespace ZPlayerData { internal class NamespaceMarker { } }
// imported by StationaryMove.cs
namespace M50Settings { internal class NamespaceMarker { } }
// imported by BuyDiamondWindow.cs
namespace Stores { internal class NamespaceMarker { } }
// imported by BuyDiamondWindow.cs
namespace Game.SceneManagement { internal class NamespaceMarker { } }
// imported by BuyDiamondButton.cs on Android builds
namespace SoundSetting { internal class NamespaceMarker { } }
// imported by MainManager.cs
namespace GreeAd { internal class NamespaceMarker { } }
// imported by MainManager.cs
namespace CrossEvent { internal class NamespaceMarker { } }
// imported by MainManager.cs
namespace jp.supersonicads.unity { internal class NamespaceMarker { } }
// imported by MainManager.cs
namespace Facebook.Unity { internal class NamespaceMarker { } }
// imported by EventRankingManager.cs
namespace ObveZa.Movie { internal class NamespaceMarker { } }
// imported by ShopItem.cs
namespace UnityEngine.Purchasing.Security { internal class NamespaceMarker { } }
