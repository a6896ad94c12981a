// Namespaces that ScanMainForm.Methods.cs and ScanMainForm.3.cs (icResources) and
// CroppedImage.cs (ICResources) import. Nothing in them is used; declaring them lets the using
// directives resolve.
namespace icResources
{
}

namespace ICResources
{
}
