/*
 * Lists the three ways a form can treat fields not configured explicitly.
 */
using System.Linq.Expressions;
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public enum AllFieldsBehavior
    {
        ShowAll,
        HideAll,
        ShowAllRemainingInAdvancedGroup
    }
}
