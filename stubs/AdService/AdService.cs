// Stand-in for the ad web service that SDKAPiManager asks for its config and banners. It serves,
// on 127.0.0.1 at a free port, the config in config.json and the blank banners in banners/ kept
// beside this file: CheckForUpdate answers true when the posted ConfigVersion is older than the
// config's, GetImage answers the banner's link, and the link answers the PNG.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class AdService : IDisposable
{
	public string url;
	readonly HttpListener listener = new HttpListener();
	readonly string folder = Path.Combine(AppContext.BaseDirectory, "AdService");
	JObject config;

	public static AdService Start()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		AdService service = new AdService();
		service.config = JObject.Parse(File.ReadAllText(Path.Combine(service.folder, "config.json")));
		service.url = "http://127.0.0.1:" + port;
		service.listener.Prefixes.Add(service.url + "/");
		service.listener.Start();
		new Thread(service.Serve) { IsBackground = true }.Start();
		return service;
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				context.Response.StatusCode = 400;
				Write(context, "text/plain", Encoding.UTF8.GetBytes(e.Message));
			}
		}
	}

	void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		JObject form = null;
		if (context.Request.HttpMethod == "POST")
			form = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
		if (path.EndsWith("/CheckForUpdateFormPost"))
			Json(context, form.Value<double>("ConfigVersion") < config.Value<double>("ConfigVersion") ? "true" : "false");
		else if (path.EndsWith("/GetConfigByApplicationIdFormPost"))
			Json(context, config.ToString());
		else if (path.EndsWith("/GetImageFormPost"))
			Json(context, new JObject(new JProperty("Url", url + "/banners/" + form.Value<string>("BannerName") + ".png")).ToString());
		else
		{
			string file = Path.Combine(folder, "banners", Path.GetFileName(path));
			if (!path.StartsWith("/banners/") || !File.Exists(file))
				throw new FileNotFoundException("No such banner: " + path);
			Write(context, "image/png", File.ReadAllBytes(file));
		}
	}

	static void Json(HttpListenerContext context, string json)
	{
		Write(context, "application/json", Encoding.UTF8.GetBytes(json));
	}

	static void Write(HttpListenerContext context, string type, byte[] body)
	{
		context.Response.ContentType = type;
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	public void Dispose()
	{
		listener.Close();
	}
}
