/*
 * Configures log4net from a log4net.config file beside the executable and logs a few events
 * through two named loggers. It then drains the repository's QueueAppender, writing each queued
 * message to the console.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using log4net.Config;
using Welvania.Utilities.log4net;

var repository = LogManager.GetRepository(typeof(Program).Assembly);
XmlConfigurator.Configure(repository, new FileInfo(Path.Combine(AppContext.BaseDirectory, "log4net.config")));

ILog orders = LogManager.GetLogger(repository.Name, "Shop.Orders.Checkout");
ILog catalog = LogManager.GetLogger(repository.Name, "Shop.Catalog");

orders.Info("Order 1001 received");
orders.Warn("Order 1001 paid late");
orders.Error("Order 1002 failed", new InvalidOperationException("Card declined"));
catalog.Error("Catalog index rebuilt with errors");
catalog.Debug("Catalog cache warmed");

// Single throws unless the configuration defines exactly one QueueAppender.
var queue = repository.GetAppenders().OfType<QueueAppender>().Single();
while (queue.HasMessages) {
    Console.Write(queue.GetMessage());
}
