// Stand-ins for namespaces that game files import and use nothing from (Path-o-logical's PoolManager, obbedor, AppAdapter): each only has to exist.
namespace PathologicalGames { static class Namespace { } }
namespace obbedor.core { static class Namespace { } }
namespace obbedor.util { static class Namespace { } }
namespace obbedor.pool { static class Namespace { } }
namespace AppAdapter { static class Namespace { } }
