// Stand-in for the dispatch server and the city driver portals, which can't be had here.

using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DispatchServer
{
    /// <summary>
    /// Builds the stand-in: the dispatch API and every city's driver portal, told apart by path
    /// only. Paths keep their double slashes, so one terminal handler dispatches by hand.
    /// </summary>
    public static class DispatchHost
    {
        private const string CookieName = "drvcookie";
        private const string CheckPrefix = "/workpage//checkneworders/";

        private static readonly JsonSerializerOptions _json = new(JsonSerializerDefaults.Web)
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>
        /// Builds the configured app without running it. Reads --port N (else DISPATCH_PORT, else
        /// 5080) and --data PATH (else dispatch-data.json next to the binary).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var port = builder.Configuration["port"] ?? Environment.GetEnvironmentVariable("DISPATCH_PORT") ?? "5080";
            builder.WebHost.UseUrls($"http://127.0.0.1:{int.Parse(port, CultureInfo.InvariantCulture)}");
            var dataPath = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "dispatch-data.json");
            var state = new DispatchState(DispatchData.Load(dataPath));

            var app = builder.Build();
            app.Lifetime.ApplicationStarted.Register(() =>
                Console.WriteLine($"dispatch: listening on {string.Join(", ", app.Urls)}, data {dataPath}"));
            app.Use(async (context, next) =>
            {
                await next(context);
                var request = context.Request;
                Console.WriteLine($"dispatch: {request.Method} {request.Path}{request.QueryString} {context.Response.StatusCode}");
            });
            app.Run(context => HandleAsync(context, state));
            return app;
        }

        /// <summary>
        /// Dispatches one request by its exact path. Errors of the app's API calls have empty bodies.
        /// </summary>
        private static async Task HandleAsync(HttpContext context, DispatchState state)
        {
            var request = context.Request;
            var response = context.Response;
            var path = request.Path.Value ?? "/";
            var query = request.Query;
            var lang = query["lang"].ToString();
            lang = lang is "ru" or "ua" or "en" ? lang : "ru";
            var driver = state.DriverBySession(query["cookie"]);
            var isApi = path is "/workpage//menu/" or "/resttokens//addtoken/" || path.StartsWith(CheckPrefix, StringComparison.Ordinal);

            if (isApi && driver == null)
            {
                response.StatusCode = 403;
            }
            else if (path == "/root//cities/")
            {
                var cities = new JsonArray();
                foreach (var city in state.Data.Cities)
                {
                    var copy = (JsonObject)city.DeepClone();
                    copy["name"] = (string?)(city["name"]?[lang] ?? city["name"]?["ru"]);
                    cities.Add(copy);
                }
                await response.WriteAsJsonAsync(new JsonObject { ["Cities"] = cities }, _json);
            }
            else if (path == "/workpage//menu/")
            {
                var menu = new JsonArray();
                foreach (var item in state.Data.Menu)
                {
                    menu.Add(new JsonObject { ["name"] = ItemName(item, lang), ["link"] = item.Link });
                }
                await response.WriteAsJsonAsync(new JsonObject { ["Menu"] = menu }, _json);
            }
            else if (path.StartsWith(CheckPrefix, StringComparison.Ordinal))
            {
                var p = path.Substring(CheckPrefix.Length).Split('/', StringSplitOptions.RemoveEmptyEntries);
                var inv = CultureInfo.InvariantCulture;
                if (p.Length != 5 || !double.TryParse(p[0], NumberStyles.Float, inv, out var lat)
                    || !double.TryParse(p[1], NumberStyles.Float, inv, out var lon)
                    || !int.TryParse(p[2], inv, out var acc) || !int.TryParse(p[3], inv, out var heading)
                    || !long.TryParse(p[4], inv, out var time))
                {
                    response.StatusCode = 400;
                    return;
                }
                state.Positions[driver!.Login] = new DriverPosition(lat, lon, acc, heading, time);
                if (state.Queue(driver.Login).TryDequeue(out var order))
                {
                    response.ContentType = "text/plain; charset=utf-8";
                    await response.WriteAsync(order);
                }
            }
            else if (path == "/resttokens//addtoken/")
            {
                state.Tokens[query["devicetoken"].ToString()] = (driver!.Login, query["type"].ToString());
            }
            else if (path == "/resttokens//deletetoken/")
            {
                state.Tokens.TryRemove(query["devicetoken"].ToString(), out _);
            }
            else if (path == "/dispatch/order")
            {
                var login = query["driver"].ToString();
                var text = query["text"].ToString();
                var ok = text.Length > 0 && state.Data.Drivers.Any(d => d.Login == login);
                if (ok)
                {
                    state.Queue(login).Enqueue(text);
                }
                response.StatusCode = ok ? 200 : 400;
                await response.WriteAsJsonAsync(ok ? new { driver = login, queued = state.Queue(login).Count }
                    : (object)new { error = "unknown driver or empty text" }, _json);
            }
            else if (path == "/dispatch/state")
            {
                await response.WriteAsJsonAsync(state.Snapshot(), _json);
            }
            else if (path == "/e/")
            {
                await LoginAsync(context, state, lang);
            }
            else
            {
                await PortalPageAsync(context, state, path, lang);
            }
        }

        /// <summary>
        /// The login page. A visit ends the session its cookie names; with login and password in
        /// the query it signs in and redirects to the main page, or shows the form with an error.
        /// </summary>
        private static async Task LoginAsync(HttpContext context, DispatchState state, string lang)
        {
            var query = context.Request.Query;
            if (context.Request.Cookies.TryGetValue(CookieName, out var oldCookie))
            {
                state.Sessions.TryRemove(oldCookie, out _);
            }

            var error = "";
            if (query.ContainsKey("login") || query.ContainsKey("password"))
            {
                var driver = state.Data.Drivers.FirstOrDefault(d => d.Login == query["login"] && d.Password == query["password"]);
                if (driver != null)
                {
                    var cookie = RandomNumberGenerator.GetHexString(32, lowercase: true);
                    state.Sessions[cookie] = driver.Login;
                    context.Response.Cookies.Append(CookieName, cookie, new CookieOptions { Path = "/" });
                    context.Response.Redirect($"/workpage//mainapp/?lang={lang}&androapp=2");
                    return;
                }
                error = "<p class=\"error\">Неверный логин или пароль.</p>\n";
            }

            await WritePageAsync(context, "Вход водителя", error
                + "<form method=\"get\" action=\"/e/\">\n<p><label>Логин <input name=\"login\"></label></p>\n"
                + "<p><label>Пароль <input name=\"password\" type=\"password\"></label></p>\n"
                + $"<input type=\"hidden\" name=\"lang\" value=\"{lang}\">\n<input type=\"hidden\" name=\"androapp\" value=\"2\">\n"
                + "<p><button type=\"submit\">Войти</button></p>\n</form>");
        }

        /// <summary>
        /// The main page, the waiting page and the menu items' pages; each needs a session cookie,
        /// else redirects to the login page. Any other path is 404.
        /// </summary>
        private static async Task PortalPageAsync(HttpContext context, DispatchState state, string path, string lang)
        {
            var item = state.Data.Menu.FirstOrDefault(m => m.Link.Split('?')[0] == path);
            var driver = state.DriverBySession(context.Request.Cookies[CookieName]);
            var suffix = $"?lang={lang}&androapp=2";
            if (path != "/workpage//mainapp/" && path != "/workpage//waitingorder/" && item == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            if (driver == null)
            {
                context.Response.Redirect("/e/" + suffix);
                return;
            }

            suffix = suffix.Replace("&", "&amp;");
            var name = WebUtility.HtmlEncode(driver.Name);
            var home = $"\n<p><a href=\"/workpage//mainapp/{suffix}\">На главную</a></p>";
            var (title, body) = path switch
            {
                "/workpage//mainapp/" => ("Главная", $"<p>Здравствуйте, {name}!</p>\n"
                    + $"<p><a href=\"/workpage//waitingorder/{suffix}\">Ожидать заказ</a></p>\n<p><a href=\"/e/{suffix}\">Выйти</a></p>"),
                "/workpage//waitingorder/" => ("Ожидание заказа",
                    $"<p>{name}, ожидаем новый заказ. Заказов в очереди: {state.Queue(driver.Login).Count}.</p>" + home),
                _ => (ItemName(item!, lang), $"<p>Водитель: {name}.</p>" + home),
            };
            await WritePageAsync(context, title, body);
        }

        /// <summary>
        /// Writes an HTML page whose title is also its heading; the body is already HTML.
        /// </summary>
        private static Task WritePageAsync(HttpContext context, string title, string body)
        {
            var t = WebUtility.HtmlEncode(title);
            context.Response.ContentType = "text/html; charset=utf-8";
            return context.Response.WriteAsync($"<!DOCTYPE html>\n<html lang=\"ru\">\n<head><meta charset=\"utf-8\"><title>{t}</title></head>\n"
                + $"<body>\n<h1>{t}</h1>\n{body}\n</body>\n</html>\n");
        }

        private static string ItemName(MenuEntry item, string lang)
        {
            return item.Name.GetValueOrDefault(lang) ?? item.Name.GetValueOrDefault("ru", "");
        }
    }
}
