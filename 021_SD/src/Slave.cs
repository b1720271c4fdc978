/*
 * Two abstract subclasses of Master that add nothing and implement neither member.
 */
namespace SD
{
    public abstract class Slave1 : Master
    {
    }

    public abstract class Slave2 : Master
    {
    }
}
