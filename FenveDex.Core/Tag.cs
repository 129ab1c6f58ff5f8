/*
 * A named tag with its own integer identifier.
 */
namespace FenveDex.Core
{
    public class Tag
    {
        public int TagId { get; set; }

        public string Name { get; set; }
    }
}
