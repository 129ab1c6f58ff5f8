using Microsoft.AspNetCore.Razor.Hosting;

// The pages in AspNetCore/ were compiled ahead of time; each is registered at its view path.
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Home_LegalNotice), "mvc.1.0.view", "/Views/Home/LegalNotice.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_Home_Privacy), "mvc.1.0.view", "/Views/Home/Privacy.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_ManageProject_NoAccess), "mvc.1.0.view", "/Views/ManageProject/NoAccess.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_ManageProject_ProjectCustomStrings_partial), "mvc.1.0.view", "/Views/ManageProject/ProjectCustomStrings.partial.cshtml")]
[assembly: RazorCompiledItem(typeof(AspNetCore.Views_User_WatchLayout_TALRERIO_partial), "mvc.1.0.view", "/Views/User/WatchLayout.TALRERIO.partial.cshtml")]
