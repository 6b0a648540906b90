// Stand-in for namespaces the scripts import but use nothing from (Photon, SimpleJSONQ, RenmeVia, EZSoundManager, Blue.Core, ExhibitionFight)
namespace ExitGames.Client.Photon
{
}

namespace SimpleJSONQ
{
}

namespace RenmeVia
{
}

namespace EZSoundManager
{
}

namespace Blue.Core
{
}

namespace ExhibitionFight
{
}
