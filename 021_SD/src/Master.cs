/*
 * Abstract base that makes subclasses supply hello() and a string Token.
 */
namespace SD
{
    public abstract class Master
    {
        public abstract void hello();

        public abstract string Token { get; set; }
            
    }
}
