// Imported by the tutorial scripts (using stateDefine;); it holds nothing.
namespace stateDefine
{
}
