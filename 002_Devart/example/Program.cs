/*
 * Builds the shop database from the ShopContext model, inserts sample customers and orders, and
 * prints a filtered query. It then updates one order, deletes another, prints everything again and
 * finally deletes the database. It returns 2 unless exactly one argument is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;

// The provider's example: a shop with customers and their orders, kept in the SQLite file named
// by the first argument.
public class Customer
{
    public int Id { get; set; }
    public string Name { get; set; }
    public List<Order> Orders { get; set; } = new List<Order>();
}

public class Order
{
    public int Id { get; set; }
    public string Product { get; set; }
    public decimal Total { get; set; }
    public int CustomerId { get; set; }
    public Customer Customer { get; set; }
}

public class ShopContext : DbContext
{
    private readonly string file;

    public ShopContext(string file) { this.file = file; }

    public DbSet<Customer> Customers { get; set; }
    public DbSet<Order> Orders { get; set; }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
        => options.UseSQLite("Data Source=" + file);
}

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: example <file.db>");
            return 2;
        }

        using var db = new ShopContext(args[0]);
        db.Database.EnsureCreated();

        db.Customers.AddRange(
            new Customer { Name = "Anna", Orders = { new Order { Product = "Paper", Total = 4.50m }, new Order { Product = "Printer", Total = 129m } } },
            new Customer { Name = "Bernd", Orders = { new Order { Product = "Pen", Total = 1.20m } } });
        db.SaveChanges();

        // Of the three orders, Paper at 4.50 and Printer at 129 pass, since their totals are above
        // 2 and their names start with P; Pen at 1.20 fails on its total.
        foreach (var o in db.Orders.Include(o => o.Customer).Where(o => o.Total > 2m && o.Product.ToUpper().StartsWith("P")).OrderBy(o => o.Id))
            Console.WriteLine($"order {o.Id}: {o.Customer.Name} {o.Product} {o.Total}");

        var pen = db.Orders.Single(o => o.Product == "Pen");
        pen.Total = 1.50m;
        db.Orders.Remove(db.Orders.Single(o => o.Product == "Paper"));
        db.SaveChanges();

        // Clearing the tracked entities makes the next query build new objects from the stored
        // rows, so the output shows what was saved: Anna with only Printer, and Bernd with Pen at
        // its new total.
        db.ChangeTracker.Clear();
        foreach (var c in db.Customers.Include(c => c.Orders).OrderBy(c => c.Name))
            Console.WriteLine($"{c.Name}: {string.Join(", ", c.Orders.OrderBy(o => o.Id).Select(o => o.Product + " " + o.Total))}");

        db.Database.EnsureDeleted();
        return 0;
    }
}
