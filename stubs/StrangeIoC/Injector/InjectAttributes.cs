// Stand-in for StrangeIoC's injection attributes ([Inject], [PostConstruct], [Deconstruct]): only what the game uses.
using System;

[AttributeUsage(AttributeTargets.Property)]
public class InjectAttribute : Attribute
{
    public InjectAttribute()
    {
    }

    public InjectAttribute(object name)
    {
        this.name = name;
    }

    public object name { get; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Method)]
public class DeconstructAttribute : Attribute
{
}
