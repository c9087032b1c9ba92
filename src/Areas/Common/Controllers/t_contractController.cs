/*
 * MVC controller in the Common area with a nullable userID of 1, an empty constructor and no
 * actions.
 */
using System;
using System.Web.Mvc;

namespace MasterWebApp.Areas.Common.Controllers
{
    public class t_contractController : Controller
    {
        private Nullable<int> userID = 1;
        public t_contractController()
        {
        }
    }
}
