/*
 * Builds a SQLite file holding a books table, points Config.DataProvider at a SqliteStandIn
 * wrapping SqlServer, and then exercises Book entities: creation, reading Title after marking an
 * entity Unchanged, and listing changed properties. It ends by printing the select text that
 * SqlServer and Oracle each build for one query.
 */
using System;
using System.IO;
using EntityORM;
using EntityORM.Core;
using EntityORM.Stubs;
using Mono.Data.Sqlite;

[MapTo("books")]
public class Book : BaseEntity<Book>
{
    [PrimaryKey]
    public virtual int Id { get; set; }

    [LazyLoading, MapTo("book_title")]
    public virtual string Title { get; set; }
}

public static class Program
{
    public static void Main()
    {
        // A SQLite file with one table stands in for the database server.
        string file = Path.Combine(Path.GetTempPath(), "entityorm-example.db");
        // Starting from a fresh file keeps the create table below from failing on a table left by
        // an earlier run.
        File.Delete(file);
        Config.DataProvider = new SqliteStandIn(new SqlServer("Data Source=" + file));
        using (SqliteConnection connection = new SqliteConnection(Config.ConnectionString))
        {
            connection.Open();
            new SqliteCommand("create table books (Id integer, book_title text); insert into books values (1, 'Dune'), (2, 'Emma'), (3, 'Ulysses')", connection).ExecuteNonQuery();
        }

        Book book = BaseEntity<Book>.New();
        Console.WriteLine("New(): " + book.EntityState);

        book.Id = 2;
        book.EntityState = EntityState.Unchanged;
        Console.WriteLine("Lazy loaded title of book 2: " + book.Title);

        Book stored = BaseEntity<Book>.New();
        stored.Id = 3;
        stored.EntityState = EntityState.Unchanged;
        // Id changes only after the entity is marked Unchanged, and the loop below prints each
        // tracked change with its old value.
        stored.Id = 4;
        Console.WriteLine("After setting Id: " + stored.EntityState);
        foreach (ChangedProperty change in stored.ChangedProperties)
        {
            Console.WriteLine("  changed " + change.PropertyName + ", was " + change.OldValue);
        }

        Query query = new Query(typeof(Book), 5, new Condition());
        query.QueryItems.Add(new QueryItem("books", "book_title", "Title"));
        Console.WriteLine("SqlServer: " + new SqlServer().GetSelectCommand(query));
        Console.WriteLine("Oracle:    " + new Oracle().GetSelectCommand(query));
    }
}
