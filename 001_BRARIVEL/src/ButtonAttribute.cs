using UnityEngine;

using System;

/// <summary>
/// An attribute conteining information about a function to display in inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
public sealed class ButtonAttribute : PropertyAttribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ButtonAttribute"/> class.
    /// </summary>
    /// <param name="function">The function name.</param>
    /// <param name="name">The button name.</param>
    public ButtonAttribute(string function, string name, params object[] parameters)
    {
        // Function and Name are stored as plain strings for the inspector drawer to use. The
        // parameters are passed through to that call.
        Function = function;
        Name = name;
        Parameters = parameters;
    }

    /// <summary>
    /// Gets the function name to call on button click.
    /// </summary>
    /// <value>The name of the function.</value>
    public string Function
	{
		get;
		private set;
	}

    /// <summary>
    /// Gets the button name.
    /// </summary>
    /// <value>The name of the button.</value>
    public string Name
	{
		get;
		private set;
	}

    public object[] Parameters
    {
        get;
        private set;
    }
}
