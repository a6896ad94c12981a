// Namespaces that BatchIndexer.cs imports and that supply nothing: declared so its using lines
// resolve.
namespace ICTrainingStudio.Indexing
{
}

namespace Quamevik_ImgNet_3.Indexing
{
}
