// Imported by the tutorial scripts (using SFS2X.Entities.Data;); it holds nothing. The SmartFox
// namespace is Sfs2X.Entities.Data, which differs in case.
namespace SFS2X.Entities.Data
{
}
