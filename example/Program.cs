using System;
using System.IO;
using System.Linq;
using System.Reflection;
using log4net;
using log4net.Config;
using Welvania.Utilities.log4net;

var repository = LogManager.GetRepository(Assembly.GetEntryAssembly()!);
XmlConfigurator.Configure(repository, new FileInfo(Path.Combine(AppContext.BaseDirectory, "log4net.config")));

ILog orders = LogManager.GetLogger(typeof(Program).Assembly, "Shop.Orders.Checkout");
ILog catalog = LogManager.GetLogger(typeof(Program).Assembly, "Shop.Catalog");

orders.Info("Order 1001 received");
orders.Warn("Order 1001 paid late");
orders.Error("Order 1002 failed", new InvalidOperationException("Card declined"));
catalog.Error("Catalog index rebuilt with errors");
catalog.Debug("Catalog cache warmed");

var queue = repository.GetAppenders().OfType<QueueAppender>().Single();
while (queue.HasMessages) {
    Console.Write(queue.GetMessage());
}
