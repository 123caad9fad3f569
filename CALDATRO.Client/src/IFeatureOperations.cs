/*
 * Answers whether a feature, given by its string name, is available.
 */
namespace CALDATRO.Client
{
    public interface IFeatureOperations
    {
        bool HasFeature(string name);
    }
}
