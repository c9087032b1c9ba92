/*
 * Contract for looking up documentation text for a reflected member or for a whole type, both
 * returned as strings.
 */
using System;
using System.Reflection;

namespace MasterWebApp.Areas.HelpPage.ModelDescriptions
{
    public interface IModelDocumentationProvider
    {
        string GetDocumentation(MemberInfo member);

        string GetDocumentation(Type type);
    }
}
