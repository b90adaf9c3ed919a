/*
 * Carries one language's display name from the service's language list reply.
 */
namespace BeltaZo.Azure.Dtos
{
    public class Language
    {
        public string Name { get; set; }
    }
}
